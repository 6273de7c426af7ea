/*
 * Describes one downloadable file by url, checksum, local name and size; the ImageProfile
 * constructor copies those four and leaves available false.
 */
using SimpleJSON;
using UnityEngine;

public class FileProfile
{
    public string url;
    public string md5;
    public string filename;
    public int fileSize;
    public bool available;

    public FileProfile() {}

    public FileProfile(ImageProfile imageProfile) {
        md5 = imageProfile.md5;
        filename = imageProfile.GetFilename();
        fileSize = imageProfile.fileSize;
        url = imageProfile.url;
    }
}
