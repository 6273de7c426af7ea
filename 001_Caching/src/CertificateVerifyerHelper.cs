using System;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Tls;

/// <summary> Helper to implement the ICertificateVerifyer interface for the BouncyCastle TLS implementation </summary>
internal class CertificateVerifyerHelper: ICertificateVerifyer
{
	/// <summary>
	/// The first certificate is treated as the server leaf and the rest as intermediates; the leaf
	/// must also be issued for the server's host name. Any exception while parsing or building
	/// counts as invalid.
	/// </summary>
	public bool IsValid(System.Uri serverUri,X509CertificateStructure[] certs)
	{
		if (certs == null || certs.Length == 0)
			return false;

		try
		{
			X509Chain chain = new X509Chain();
			// Revocation is not checked, so a revoked certificate still passes if the chain
			// otherwise builds.
			chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
			for (int i = 1; i < certs.Length; i++)
				chain.ChainPolicy.ExtraStore.Add(new X509Certificate2(certs[i].GetDerEncoded()));
			X509Certificate2 leaf = new X509Certificate2(certs[0].GetDerEncoded());
			return chain.Build(leaf) && leaf.MatchesHostname(serverUri.IdnHost);
		}
		catch (Exception)
		{
			return false;
		}
	}
}
