using UnityEngine;

/// <summary>
/// Holds a reference to a tag object and has no behaviour of its own.
/// </summary>
public class EditorSceneChannel : MonoBehaviour
{
    public GameObject tagObject;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
