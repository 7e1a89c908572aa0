// Stand-in for the certificate check interface of BestHTTP's own BouncyCastle copy: not BouncyCastle.
using System;
using Org.BouncyCastle.Asn1.X509;

namespace Org.BouncyCastle.Crypto.Tls
{
	public interface ICertificateVerifyer
	{
		bool IsValid(Uri serverUri, X509CertificateStructure[] certs);
	}
}
