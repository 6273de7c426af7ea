/*
 * Reads an image from the persistent data folder and writes its pixels as raw bytes to another
 * file there, spreading the work over frames. Predecode starts the file load and hands the request
 * to the coroutine, which waits for it, then writes one row per fixed-update step while exposing
 * image size and progress through the public fields.
 */
using System.Collections;
using UnityEngine;
using System.IO;

public class ImagePredecoder : MonoBehaviour
{
    public int widthDisplay;
    public int heightDisplay;
    public int yDisplay;
    public int xDisplay;

    public void Predecode(string originalLocalPath, string outputLocalPath)
    {
        string path = Path.Combine(Application.persistentDataPath, originalLocalPath);
        var req = new WWW("file://" + path);
        StartCoroutine(WaitForRequest(req, outputLocalPath));
    }

    private IEnumerator WaitForRequest(WWW www, string outputLocalPath)
    {
        yield return www;

        string path = Path.Combine(Application.persistentDataPath, outputLocalPath);
        Debug.Log(path);

        var texture = www.texture;

        // The output has no header and holds four bytes per pixel in A, R, G, B order, so a 2×2
        // image gives 16 bytes.
        BinaryWriter writer = new BinaryWriter(File.Open(path, FileMode.Create));
        widthDisplay = texture.width;
        heightDisplay = texture.height;
        var pixels = texture.GetPixels32();
        for (int y = 0; y < texture.height; y++)
        {
            for (int x = 0; x < texture.width; x++)
            {
                Color32 pixel = pixels[y * texture.width + x];

                // ARGB
                writer.Write(pixel.a);
                writer.Write(pixel.r);
                writer.Write(pixel.g);
                writer.Write(pixel.b);

                xDisplay = x;
                yDisplay = y;
            }
            // Pausing after each row until the next fixed update keeps a large image from stalling
            // a single frame.
            yield return new WaitForFixedUpdate();
        }

        writer.Close();
        www.Dispose();

        Resources.UnloadUnusedAssets();
        Debug.Log("Predecoder: file written");
    }
}
