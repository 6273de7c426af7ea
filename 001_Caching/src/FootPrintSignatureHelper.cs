/*
 * Builds a signature by SHA-256 hashing the UTF-8 bytes of the play id, a fixed marker and the
 * footprint, in that order, then writing the hash as lowercase hex.
 */
using System.Text;
using System.Security.Cryptography;

public class FootprintSignatureHelper
{
    public static string GenerateFootprintSignature(string footprint, long playId)
    {
        byte[] footprintBytes = Encoding.UTF8.GetBytes(playId.ToString() + "COLLECT_FOOTPRINT" + footprint);
        SHA256Managed crypt = new SHA256Managed();
        byte[] hash = crypt.ComputeHash(footprintBytes);

        StringBuilder hashString = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            hashString.Append(hash[i].ToString("x"));
        }
        return hashString.ToString();
    }
}
