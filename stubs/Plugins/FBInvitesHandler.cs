// Stand-in for the game's Facebook invites component (FBInvitesHandler): prints the invite, sends nothing.
using UnityEngine;

public class FBInvitesHandler : MonoBehaviour
{
	public void InviteFBFriends()
	{
		Debug.Log("[FB] InviteFBFriends: no Facebook here, nothing sent");
	}
}
