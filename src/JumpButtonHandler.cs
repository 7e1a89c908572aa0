/*
 * SetDownAnimation swaps in the down sprite. The up sprite comes back on the
 * TutorialFingerReleaseButtonFrame event, which the button hears only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

// The HUD's jump button: shown pressed when the tutorial's finger presses it, released when it lets go
public class JumpButtonHandler : MonoBehaviour
{
    public Sprite _UpSprite;
    public Sprite _DownSprite;
    public bool _IsDown;

    void OnEnable()
    {
        // Pairing this with the deregistration in OnDisable keeps a disabled or destroyed button
        // from handling the event.
        SimpleEventManager.RegisterForEvent(GameEvents.TutorialFingerReleaseButtonFrame, SetUpAnimation );
    }

    void OnDisable()
    {
        SimpleEventManager.DeRegisterForEvent(GameEvents.TutorialFingerReleaseButtonFrame, SetUpAnimation );
    }

    public void SetDownAnimation()
    {
        SetDown( true );
    }

    void SetUpAnimation()
    {
        SetDown( false );
    }

    void SetDown( bool down )
    {
        _IsDown = down;
        Image img = GetComponent<Image>();
        Sprite s = down ? _DownSprite : _UpSprite;
        // _IsDown still changes when there is no Image or sprite, and only the picture is skipped.
        if( img != null && s != null )
        {
            img.sprite = s;
        }
    }
}
