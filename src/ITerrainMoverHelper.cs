/*
 * Terrain queries: two raycasts return a bool and pass the hit point and normal back through ref
 * parameters. The helper also converts positions between virtual and view space and checks
 * visibility and readiness.
 */
using UnityEngine;

public interface ITerrainMoverHelper
{
    bool RaycastForMover(Vector3 from, Vector3 direction, ref Vector3 hitPosition, ref Vector3 hitNormal);
    bool BetterRaycastForMover(Vector3 from, Vector3 direction, ref Vector3 hitPosition, ref Vector3 hitNormal);

    Vector3 PosInVirtualSpace(Vector3 pos);
    Vector3 PosInViewSpace(Vector3 pos);

    bool IsInView(Vector3 pos);
    bool IsReady();
};
