using System;
using System.Collections.Generic;
using UnityEngine;

// The terrains queued for the run and the distance covered; the terrains' art and physics are not part of this build.
public class GameTerrainHandler : MonoBehaviour
{
    private static GameTerrainHandler _instance;

    public List<string> _QueuedTerrains = new List<string>();  // in order; the first is the one the run is on
    public bool _AppendingOverridden;                          // only forced terrains are appended
    public float _DistanceCovered;                             // advanced by the run

    void Awake()
    {
        _instance = this;
    }

    // The first terrains: the tutorial's start terrain while the tutorial is on
    void Start()
    {
        if( TutorialModeManager.IsTutorialEnabled() )
        {
            TutorialModeManager.LoadTutorialFeature();
        }
    }

    public static GameTerrainHandler GetReference()
    {
        if( _instance == null )
        {
            _instance = FindObjectOfType<GameTerrainHandler>();
        }
        return _instance;
    }

    public void OverrideTerrainAppending( bool state )
    {
        _AppendingOverridden = state;
    }

    // Queues the named terrain of the set; a name the set does not hold is refused
    public bool ForceAppendTerrain( string name, TerrainLoader.TerrainFeature[] set )
    {
        if( set == null || !Array.Exists( set, t => t._Name == name ) )
        {
            Debug.LogWarning( "GameTerrainHandler: no terrain '" + name + "' in the set" );
            return false;
        }
        _QueuedTerrains.Add( name );
        return true;
    }

    // Queues the first start terrain of the difficulty
    public void AppendStartTerrain( DifficultyLevel level )
    {
        TerrainLoader.TerrainFeature[] set = TerrainLoader.GetStartTerrainFeatures();
        TerrainLoader.TerrainFeature t = Array.Find( set, x => x._Difficulty == level );
        if( t != null )
        {
            ForceAppendTerrain( t._Name, set );
        }
    }

    // Starts the run over on the named terrain
    public void ReInitializeWithTerrain( string name, TerrainLoader.TerrainFeature[] set )
    {
        _QueuedTerrains.Clear();
        _DistanceCovered = 0f;
        ForceAppendTerrain( name, set );
    }

    public void ResetDistanceCovered()
    {
        _DistanceCovered = 0f;
    }
}
