using UnityEngine;


public class EditorScene : MonoBehaviour
{
    public EditorSceneNoteManager noteManager;

    // Start is called before the first frame update
    void Start()
    {
        // Loads the chart text from Resources at Constants.path and hands it to the note manager
        // to parse.
        TextAsset text = Resources.Load(Constants.path, typeof(TextAsset)) as TextAsset;
        noteManager.ReadFromJsonString(text.text);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
