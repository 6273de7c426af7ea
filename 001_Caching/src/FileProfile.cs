using SimpleJSON;
using UnityEngine;

/// <summary>
/// Describes one downloadable file and whether a current local copy already exists.
/// </summary>
public class FileProfile
{
    public string url;
    public string md5;
    public string filename;
    public int fileSize;
    public bool available;
}
