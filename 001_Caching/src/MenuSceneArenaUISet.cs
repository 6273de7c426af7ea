/// <summary>
/// An empty subclass of MenuSceneUISet that adds no members or behaviour.
/// </summary>
public class MenuSceneArenaUISet : MenuSceneUISet
{
}
