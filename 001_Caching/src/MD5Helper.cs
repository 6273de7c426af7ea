/// <summary>
/// Computes MD5 digests of strings and files through one lazily created provider held in a static
/// field. Each digest byte is formatted with the same format string and concatenated. File digests
/// are stored in PlayerPrefs under a key built from the file name after its last '/' and its byte
/// length, so a later call for a file with the same name and length returns the stored value
/// without reading the file. Passing allowCache as false forces a fresh read, and the result
/// overwrites the stored entry.
/// </summary>
public class MD5Helper {
    public static System.Security.Cryptography.MD5CryptoServiceProvider md5;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public MD5Helper() {
        mVjiDBJbRPt2wl7USA.UNrqlvEiaD5r6WCLZt.UJovbJezaIdn7();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static string GetMD5FromString(string str) {
        if (md5 == null) {
            md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
        }
        byte[] t = System.Text.Encoding.UTF8.GetBytes(str);
        byte[] buffer = md5.ComputeHash(t);
        int i = 0;
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        while (i < buffer.Length) {
            sb.Append(buffer[i].ToString(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(6288)));
            i++;
        }
        return sb.ToString();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static string GetMD5FromFile(string fileName) {
        return GetMD5FromFile(fileName, true);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static string GetMD5FromFile(string fileName, bool allowCache) {
        // With no '/' in the path LastIndexOf returns -1, so the whole path is used as the name.
        string prefix = fileName.Substring(fileName.LastIndexOf('/') + 1);
        // FileInfo.Length throws FileNotFoundException when the file does not exist, before any
        // cache lookup.
        string prefName = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(248150) + prefix + JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(202588) + new System.IO.FileInfo(fileName).Length;
        if (allowCache && UnityEngine.PlayerPrefs.HasKey(prefName)) {
            return UnityEngine.PlayerPrefs.GetString(prefName);
        }
        SkyLogger.Log(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(248172) + prefName);
        System.IO.FileStream file = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
        if (md5 == null) {
            md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
        }
        // ComputeHash reads the stream to its end; the stream is closed only after the hash
        // completes.
        byte[] buffer = md5.ComputeHash(file);
        file.Close();
        int i = 0;
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        while (i < buffer.Length) {
            sb.Append(buffer[i].ToString(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(6288)));
            i++;
        }
        UnityEngine.PlayerPrefs.SetString(prefName, sb.ToString());
        // Save writes the new entry to disk now, so it survives even if the app stops before
        // PlayerPrefs would otherwise be flushed.
        UnityEngine.PlayerPrefs.Save();
        return sb.ToString();
    }
}
