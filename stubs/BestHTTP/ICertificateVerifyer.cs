// Stand-in for BestHTTP's fork of BouncyCastle (Org.BouncyCastle.Crypto.Tls.ICertificateVerifyer):
// the hook a request calls with the server's certificate chain; the game's CertificateVerifyerHelper
// implements it. X509CertificateStructure comes from the BouncyCastle.Cryptography package.
using System;
using Org.BouncyCastle.Asn1.X509;

namespace Org.BouncyCastle.Crypto.Tls
{
	public interface ICertificateVerifyer
	{
		bool IsValid(Uri serverUri, X509CertificateStructure[] certs);
	}
}
