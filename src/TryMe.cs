using UnityEngine;

// On GameManager's object: the try-me (trial mode) settings
public class TryMe : MonoBehaviour
{
    /// <summary>
    /// Default 50; a value set in the inspector on GameManager's object overrides it.
    /// </summary>
    public int _D7CharacterProbability = 50;
    public string _TrialModeStartTerrain;
}
