/*
 * Serves the scene's tutorial and start terrain lists through static getters that find the
 * TerrainLoader once and cache it.
 */
using System;
using UnityEngine;

// The terrain sets the run may append from (set by the scene)
public class TerrainLoader : MonoBehaviour
{
    [Serializable]
    public class TerrainFeature
    {
        public string _Name;
        public DifficultyLevel _Difficulty;
    }

    public TerrainFeature[] _TutorialTerrains;
    public TerrainFeature[] _StartTerrains;

    private static TerrainLoader _instance;

    private static TerrainLoader Instance()
    {
        // Unity's null check treats a destroyed loader as missing, so a new scene's loader is
        // found again.
        if( _instance == null )
        {
            _instance = FindObjectOfType<TerrainLoader>();
        }
        return _instance;
    }

    public static TerrainFeature[] GetTutorialTerrains()
    {
        TerrainLoader tl = Instance();
        // Empty rather than null when there is no loader or no list.
        return tl == null || tl._TutorialTerrains == null ? new TerrainFeature[0] : tl._TutorialTerrains;
    }

    public static TerrainFeature[] GetStartTerrainFeatures()
    {
        TerrainLoader tl = Instance();
        return tl == null || tl._StartTerrains == null ? new TerrainFeature[0] : tl._StartTerrains;
    }
}
