/*
 * Caches its RectTransform and, in Awake, counts the items plus two extra stub slots.
 */
using UnityEngine;

public class StoreCarouselUtils : MonoBehaviour
{
    RectTransform _MyRectTransform;
    int _ItemCountWithStubs;

    public int _ItemCount;
    public float _ItemWidth;
    
    void Awake()
    {
        _MyRectTransform = GetComponent<RectTransform>();
        _ItemCountWithStubs = _ItemCount + 2;
    }
}
