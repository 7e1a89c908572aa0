/*
 * Extension helpers: coroutine-delayed actions, a GameAnalytics-safe string filter, recursive
 * layer setting, and nearest-neighbour scaling and rotation that each build a new RGBA32 texture
 * through NewTexture. The texture helpers read the source with GetPixels, so it must be
 * CPU-readable.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

public static class Extensions {

    /// <summary>
    /// The delay runs on the given behaviour's coroutines, so the action is dropped if that
    /// behaviour is destroyed or its GameObject deactivated first.
    /// </summary>
    public static void RunLater(this MonoBehaviour behaviour, float seconds, Action action) {
        behaviour.StartCoroutine(RunLaterRoutine(seconds, action));
    }

    private static IEnumerator RunLaterRoutine(float seconds, Action action) {
        yield return new WaitForSeconds(seconds);
        action();
    }

    // GameAnalytics event parts: letters, digits, space and -_.()!? only, at most 32 characters
    public static string TrimForGA(this string s) {
        StringBuilder sb = new StringBuilder();
        foreach (char c in s) {
            // The c < 128 test keeps only ASCII letters and digits, because char.IsLetterOrDigit
            // alone would also pass accented and other Unicode letters.
            if ((c < 128 && char.IsLetterOrDigit(c)) || " -_.()!?".IndexOf(c) >= 0) {
                sb.Append(c);
            }
        }
        // Truncates after filtering, e.g. 40 kept characters become the first 32.
        return sb.Length > 32 ? sb.ToString(0, 32) : sb.ToString();
    }

    public static void SetLayerRecursively(this GameObject obj, int layer) {
        obj.layer = layer;
        foreach (Transform child in obj.transform) {
            child.gameObject.SetLayerRecursively(layer);
        }
    }

    // A new texture of the size scaled by (x, y), sampled from this one
    public static Texture2D Scale(this Texture2D tex, float x, float y) {
        int w = Mathf.Max(1, Mathf.RoundToInt(tex.width * x));
        int h = Mathf.Max(1, Mathf.RoundToInt(tex.height * y));
        Color[] src = tex.GetPixels();
        Color[] dst = new Color[w * h];
        for (int j = 0; j < h; j++) {
            // Nearest-neighbour row pick: scaling a 4-pixel-high texture by 0.5 gives h = 2, and
            // rows 0 and 1 read source rows 0 and 2; the Min clamp keeps the last row in range.
            int sj = Mathf.Min(tex.height - 1, j * tex.height / h);
            for (int i = 0; i < w; i++) {
                dst[j * w + i] = src[sj * tex.width + Mathf.Min(tex.width - 1, i * tex.width / w)];
            }
        }
        return NewTexture(w, h, dst);
    }

    // A new texture holding this one turned counter-clockwise by the given degrees (clear outside)
    public static Texture2D Rotate(this Texture2D tex, float degrees) {
        float rad = degrees * Mathf.Deg2Rad;
        float cos = Mathf.Cos(rad);
        float sin = Mathf.Sin(rad);
        int sw = tex.width;
        int sh = tex.height;
        // Bounding box of the turned rectangle, e.g. a 10x4 texture turned 90 degrees becomes
        // 4x10.
        int w = Mathf.Max(1, Mathf.RoundToInt(Mathf.Abs(sw * cos) + Mathf.Abs(sh * sin)));
        int h = Mathf.Max(1, Mathf.RoundToInt(Mathf.Abs(sw * sin) + Mathf.Abs(sh * cos)));
        Color[] src = tex.GetPixels();
        Color[] dst = new Color[w * h];
        for (int j = 0; j < h; j++) {
            for (int i = 0; i < w; i++) {
                float dx = i + 0.5f - w * 0.5f;
                float dy = j + 0.5f - h * 0.5f;
                // Inverse mapping: each destination pixel centre, relative to the centre, is
                // rotated back into source space, so every output pixel gets exactly one sample
                // and no holes appear.
                int si = Mathf.FloorToInt(dx * cos + dy * sin + sw * 0.5f);
                int sj = Mathf.FloorToInt(-dx * sin + dy * cos + sh * 0.5f);
                bool inside = si >= 0 && si < sw && sj >= 0 && sj < sh;
                dst[j * w + i] = inside ? src[sj * sw + si] : Color.clear;
            }
        }
        return NewTexture(w, h, dst);
    }

    private static Texture2D NewTexture(int w, int h, Color[] pixels) {
        Texture2D tex = new Texture2D(w, h, TextureFormat.RGBA32, false);
        tex.SetPixels(pixels);
        tex.Apply();
        return tex;
    }
}
