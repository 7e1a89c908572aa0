/*
 * When the component awakes, sets BestHTTP's global options and default certificate verifier, then
 * calls its setup.
 */
using UnityEngine;
using BestHTTP;

public class WSAssistant : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        var verifier = new AldanoDotCoVerifier();

        HTTPManager.EnablePrivateBrowsing = true;
        HTTPManager.UseAlternateSSLDefaultValue = true;
        // Installs the custom verifier as the default server-certificate check for requests.
        HTTPManager.DefaultCertificateVerifyer = verifier;

        HTTPManager.Setup();
    }
}
