using UnityEngine;
using UnityEngine.UI;

public class TextPromptController : MonoBehaviour {

    // The message shown when the player dies or may revive
    public Text _PromptText;

    public void ResetDeadText() {
        SetText(TextMessageType.Dead);
    }

    public void SetReviveText() {
        SetText(TextMessageType.ReviveScreen);
    }

    private void SetText(TextMessageType type) {
        _PromptText.text = FindObjectOfType<TextPrompts>().GetRandomText(type);
    }
}
