/// <summary>
/// Note model that adds only an integer multipleGroup field and reads no JSON of its own.
/// </summary>
public class GuideLineNoteModel : NoteModel {
    public int multipleGroup;
}
