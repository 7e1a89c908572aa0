/*
 * Per-tile pack data read at purchase time: price, laddoo count and SKU.
 */
using UnityEngine;

public class CostHolder : MonoBehaviour
{
    public float _laddoos;
    public float _cost;
    public string _skuID;
    public string _iOSCost;
    public string _iOSSkuID;
}
