// Stand-in for the game's Facebook SDK sign-in component (FBHandler): no Facebook here, so sign-in answers "not logged in".
using System;
using UnityEngine;

public class FBHandler : MonoBehaviour
{
	// Set only by a test's own call: makes LoginToFBFromUI succeed.
	public static bool TestLoginSucceeds;

	// Raised with true when a login starts and false when it ends.
	public Action<bool> _ReallyLogin;

	bool _loggedIn;

	public bool IsFBConfigured() { return _loggedIn; }

	public void LoginToFBFromUI(Action<bool, bool> onLogin)
	{
		Debug.Log("[FB] Login started");
		if (_ReallyLogin != null) _ReallyLogin(true);
		EngineHost.Post(() =>
		{
			bool ok = TestLoginSucceeds, firstLogin = ok && !_loggedIn;
			_loggedIn |= ok;
			Debug.Log("[FB] Login " + (ok ? "succeeded (test)" : "failed: not logged in"));
			if (_ReallyLogin != null) _ReallyLogin(false);
			onLogin(ok, firstLogin);
		});
	}
}
