using System;
using UnityEngine;

public class TextPrompts : MonoBehaviour {

    [Serializable]
    public class Prompts {
        public TextMessageType _Type;
        public string[] _Texts;
    }

    public Prompts[] _Prompts;

    // One of the texts set for the type, or an empty string if there are none
    public string GetRandomText(TextMessageType type) {
        if (_Prompts != null) {
            foreach (Prompts p in _Prompts) {
                if (p._Type == type && p._Texts != null && p._Texts.Length > 0) {
                    return p._Texts[UnityEngine.Random.Range(0, p._Texts.Length)];
                }
            }
        }
        return string.Empty;
    }
}
