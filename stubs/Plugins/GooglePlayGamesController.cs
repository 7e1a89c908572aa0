// Stand-in for the Google Play Games sign-in component: a plain component the game enables; signs in to nothing.
using UnityEngine;

public class GooglePlayGamesController : MonoBehaviour
{
}
