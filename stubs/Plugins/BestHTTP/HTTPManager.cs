// Stand-in for the BestHTTP plug-in's settings (BestHTTP.HTTPManager): not BestHTTP.
using Org.BouncyCastle.Crypto.Tls;

namespace BestHTTP
{
	public static class HTTPManager
	{
		public static bool EnablePrivateBrowsing { get; set; }
		public static bool UseAlternateSSLDefaultValue { get; set; }
		// When set, it alone decides whether a server's TLS chain is accepted; else the system's check does.
		public static ICertificateVerifyer DefaultCertificateVerifyer { get; set; }

		public static void Setup() { }
	}
}
