// Stand-in for the GCM push-registration component (GCMController): the token is random hex made on this machine, kept in PlayerPrefs.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class GCMController : MonoBehaviour
{
	const string TokenKey = "GCM_TOKEN";

	public bool HasPushToken { get { return TokenID() != null; } }

	public string TokenID()
	{
		if (!PlayerPrefs.HasKey(TokenKey)) NewToken();
		return PlayerPrefs.GetString(TokenKey);
	}

	public string TokenDigest()
	{
		return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(TokenID()))).ToLowerInvariant();
	}

	public void ForceReregistration()
	{
		Debug.Log("[GCM] Reregistering");
		NewToken();
	}

	static void NewToken()
	{
		PlayerPrefs.SetString(TokenKey, Convert.ToHexString(RandomNumberGenerator.GetBytes(32)).ToLowerInvariant());
		PlayerPrefs.Save();
	}
}
