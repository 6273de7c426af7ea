/*
 * Reports which IP families the local host has addresses for, by resolving its own host name
 * through DNS and folding each IPv4 or IPv6 address into a flag set.
 */
using UnityEngine;

public class IPVersionHelper : MonoBehaviour
{
    public enum IPVersion
    {
        None = 0,
        IPv4 = 1,
        IPv6 = 2,
        IPv4and6 = IPv4 | IPv6,
    }

    public static IPVersion GetIPVersions()
    {
        IPVersion versions = IPVersion.None;
        var hostEntry = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());

        foreach (var ip in hostEntry.AddressList)
        {
            if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
            {
                SkyLogger.Log(ip.ToString());
                // Flags combine with OR, so a host with both kinds yields IPv4and6 (1 | 2 = 3),
                // and other families leave the result unchanged.
                versions |= IPVersion.IPv4;
            }
            else if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
            {
                SkyLogger.Log(ip.ToString());
                versions |= IPVersion.IPv6;
            }
        }
        return versions;
    }
}
