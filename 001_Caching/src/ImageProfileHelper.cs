/*
 * Loads a profile texture either from assets packed in the build or from a downloaded image file
 * in the persistent data folder, chosen by the profile's IsIncludedInBuild check.
 */
using System.IO;
using UnityEngine;

public class ImageProfileHelper : MonoBehaviour
{
    public static Texture2D LoadTexture(ImageProfile profile)
    {
        if (profile.IsIncludedInBuild())
        {
            return LoadTextureFromIncludedResources(profile.id);
        }
        else
        {
            return LoadTextureFromDownloadedResources(profile.id, profile.extension);
        }
    }

    public static Texture2D LoadTextureFromIncludedResources(string profileId)
    {
        return Resources.Load<Texture2D>("Texture/Profile/" + profileId);
    }

    public static Texture2D LoadTextureFromDownloadedResources(string profileId, string extension = "png")
    {
        Texture2D texture;
        byte[] texBytes;
        string path = Path.Combine(Application.persistentDataPath, string.Format("Profile/{0}.{1}", profileId, extension));
        TextureFormat format;
        // Only the exact string jpg picks RGB24 without alpha; any other extension, including png,
        // gets RGBA32.
        if (extension.Equals("jpg"))
        {
            format = TextureFormat.RGB24;
        }
        else
        {
            format = TextureFormat.RGBA32;
        }
        if (File.Exists(path))
        {
            texBytes = File.ReadAllBytes(path);
            // The 2×2 size only seeds the texture, since LoadImage resizes it to the decoded
            // image.
            texture = new Texture2D(2, 2, format, false);
            texture.LoadImage(texBytes);
            texture.wrapMode = TextureWrapMode.Clamp;
        }
        else
        {
            // A missing file returns null instead of throwing, so callers need to check the
            // result.
            texture = null;
        }
        return texture;
    }
}
