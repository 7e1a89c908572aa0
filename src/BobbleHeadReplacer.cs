/*
 * Loads a PNG from the path given by BobbleHeadManager into a sprite and keeps this object's
 * SpriteRenderer, or its UI Image if it has no SpriteRenderer, showing that sprite. Each instance
 * adds itself to a shared static array in Start and removes itself in OnDestroy, so HeadReplaced
 * can reload the file for every live instance. Loading only builds the sprite; LateUpdate assigns
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BobbleHeadReplacer : MonoBehaviour
{

    private string _BobblePath;

    private byte[] pngData;
    private Texture2D tex;
    Sprite _ReplacedSprite;
    SpriteRenderer _SR;
    Image _Image;
    Action _UpdateSprite;
    MainBobbleScript _mainBobbleRef;

    static int MAX_INSTANCE_COUNT = 10;
    static BobbleHeadReplacer[] _Is;
    static int _InstanceCount;

    void Start()
    {
        RegisterInstance(this);

        _SR = GetComponent<SpriteRenderer>();
        _UpdateSprite = () =>
        {
            if (_SR.sprite != _ReplacedSprite && _ReplacedSprite != null)
            {
                _SR.sprite = _ReplacedSprite;

                AdjustScale();
            }
        };

        // The SpriteRenderer delegate above is swapped for this Image-based one when no
        // SpriteRenderer exists.
        if (_SR == null)
        {
            _Image = GetComponent<Image>();
            _UpdateSprite = () =>
            {
                if (_Image.sprite != _ReplacedSprite && _ReplacedSprite != null)
                {
                    _Image.sprite = _ReplacedSprite;
                }
            };
        }
        LoadPersistedBobbleHead();
        AdjustScale();
    }

    void AdjustScale()
    {
        if (_SR != null)
        {
            MainBobbleScript mainBobbleRef = GetMainBobbleScriptRef();
            if (mainBobbleRef != null)
            {
                var scale = transform.localScale; 
                transform.localScale = scale;
            }
        }

    }

    void LoadPersistedBobbleHead()
    {
        _BobblePath = BobbleHeadManager.GetBobblePath();

        if (_BobblePath != null && System.IO.File.Exists(_BobblePath))
        {
            pngData = System.IO.File.ReadAllBytes(_BobblePath);
            // The 2x2 size is only a placeholder; LoadImage resizes the texture to the decoded
            // image.
            tex = new Texture2D(2, 2);
            tex.LoadImage(pngData);
            BobbleReplacer(tex);
        }
    }

    /// <summary>
    /// Caches the first MainBobbleScript found and searches the scene again only while the cache is
    /// null.
    /// </summary>
    MainBobbleScript GetMainBobbleScriptRef()
    {
        if (_mainBobbleRef == null)
        {
            _mainBobbleRef = FindObjectOfType<MainBobbleScript>();
        }

        return _mainBobbleRef;
    }
    public static void HeadReplaced()
    {
        for(int i = 0; i < _InstanceCount; i++)
        {
            _Is[i].LoadPersistedBobbleHead();
        }
    }

    static void RegisterInstance(BobbleHeadReplacer instance)
    {
        if(_Is == null)
        {
            Debug.Log("Initializing instance array of bobble head replacer, with 10 items");
            _Is = new BobbleHeadReplacer[MAX_INSTANCE_COUNT];
        }

        _Is[_InstanceCount] = instance;
        _InstanceCount++;
    }

    static void DeRegisterInstance(BobbleHeadReplacer instance)
    {
        if (_Is == null || _Is.Length <= 0)
            return;

        int indexToRemove = Array.FindIndex(_Is, x => x == instance);
        if (indexToRemove < 0)
            return;


        // Moves the last entry into the freed slot so the first _InstanceCount slots stay filled,
        // at the cost of order: with 3 entries, removing index 0 moves index 2 there and leaves 2
        // entries.
        _InstanceCount--;
        _Is[indexToRemove] = _Is[_InstanceCount];
        _Is[_InstanceCount] = null;
    }

    /// <summary>
    /// Reapplies the loaded sprite each frame, so a sprite changed elsewhere is replaced again
    /// here.
    /// </summary>
    void LateUpdate()
    {
        if(_UpdateSprite != null)
            _UpdateSprite();
    }

    public void BobbleReplacer(Texture2D replace)
    {
        // Pixels per unit is height / 1.39, so the sprite is always 1.39 world units tall: a
        // 278-pixel image gives 200 pixels per unit.
        _ReplacedSprite = Sprite.Create(replace, new Rect(0.0f, 0.0f, replace.width, replace.height), new Vector2(0.5f, 0.5f), replace.height / 1.39f);
    }

    private void OnDestroy()
    {
        DeRegisterInstance(this);
    }
}
