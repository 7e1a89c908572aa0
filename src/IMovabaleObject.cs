/*
 * Exposes an object's virtual position separately from its Unity Transform.
 */
using UnityEngine;

public interface IMovabaleObject
{
    Vector3 GetVirtualPosition();
    Transform GetTransform();
}
