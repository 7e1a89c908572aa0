/*
 * Spawnable objects expose a GameObject getter and a parameterless SetGameObject method.
 */
using UnityEngine;

public interface ISpawnableObject
{
    GameObject GetGameObject();
    void          SetGameObject();
}
