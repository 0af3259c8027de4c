/*
 * Draws a full-screen overlay from a one-pixel texture whose colour is the current tint, and
 * animates that tint with coroutines. Flash brightens to opaque white, holds, then clears. Fade,
 * ChangeColor and FadeReset set fromColor and toColor and then run the shared Changing coroutine,
 * which interpolates between them over a given time. Each frame rewrites the pixel and uploads the
 * texture, and OnGUI skips drawing while alpha is zero. isFading is true while Changing runs, and
 * isFaded records whether the last finished change left the screen tinted.
 */
using UnityEngine;
using System.Collections;
using Alvimex.Common;

namespace Alvimex.Manager
{
    public class ScreenEffect : PersistentSingletonMonoBehaviour<ScreenEffect>
    {
        private Texture2D screenTexture;
        private Color nowColor;
        private Color fromColor;
        private Color toColor;
        public bool isFading { get; private set; }
        public bool isFaded { get; private set; }

        public void Awake()
        {
            isFading = isFaded = false;
            // ARGB32 keeps an alpha channel, so the pixel's alpha makes the stretched overlay
            // translucent.
            screenTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            screenTexture.SetPixel(0, 0, Color.white);
            screenTexture.Apply();
            nowColor = new Color(0, 0, 0, 0);
        }

        public void OnGUI()
        {
            // Fully transparent, which is also the starting state, means nothing is drawn at all.
            if (nowColor.a == 0) return;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), screenTexture);
        }

        /// <summary>
        /// The caller must start this with StartCoroutine; from and to are the fade-in and fade-out
        /// times in seconds, and interval is the hold at full white.
        /// </summary>
        public IEnumerator Flash(float from, float interval, float to, Callback callback = null)
        {
            float time = 0;
            // Sets rgb to white; the first loop step then sets alpha to 0, because Lerp at time 0
            // gives the start value.
            nowColor = Color.white;

            while (time <= from)
            {
                nowColor.a = Mathf.Lerp(0, 1, time / from);
                screenTexture.SetPixel(0, 0, nowColor);
                screenTexture.Apply();
                time += Time.deltaTime;
                yield return 0;
            }

            // Set exactly, because the loop's last step can stop short of the end alpha.
            nowColor.a = 1;
            screenTexture.SetPixel(0, 0, nowColor);
            screenTexture.Apply();

            yield return new WaitForSeconds(interval);

            time = 0;
            while (time <= to)
            {
                nowColor.a = Mathf.Lerp(1, 0, time / to);
                screenTexture.SetPixel(0, 0, nowColor);
                screenTexture.Apply();
                time += Time.deltaTime;
                yield return 0;
            }

            nowColor.a = 0;
            screenTexture.SetPixel(0, 0, nowColor);
            screenTexture.Apply();

            if (callback != null) callback();
        }

        public void Fade(Color color, float interval, Callback callback = null)
        {
            // Fade sets rgb straight to the target and animates only alpha, from transparent up to
            // the alpha of color.
            toColor = nowColor = color;
            fromColor = new Color(0, 0, 0, 0);

            StartCoroutine(Changing(interval, true, () =>
            {
                isFaded = true;
                if (callback != null) callback();
            }));
        }

        public void ChangeColor(Color color, float interval, Callback callback = null)
        {
            toColor = color;
            // ChangeColor starts from whatever is showing and blends all four channels toward the
            // target.
            fromColor = nowColor;

            StartCoroutine(Changing(interval, false, () =>
            {
                isFaded = true;
                if (callback != null) callback();
            }));
        }

        public void FadeReset(float interval, Callback callback = null)
        {
            // FadeReset keeps the current rgb and takes only alpha down to zero, after which OnGUI
            // stops drawing.
            fromColor = nowColor;
            toColor = nowColor;
            toColor.a = 0;

            StartCoroutine(Changing(interval, true, () =>
            {
                isFaded = false;
                if (callback != null) callback();
            }));
        }

        /// <summary>
        /// Example: with interval 0.5, a frame at time 0.25 gives t = 0.5, so alpha going from 0 to
        /// 1 reads 0.5 on that frame. Mathf.Lerp clamps t to the range 0 to 1, so a last frame that
        /// overshoots still holds the end value.
        /// </summary>
        private IEnumerator Changing(float interval, bool isAlphaOnly, Callback callback)
        {
            isFading = true;

            float time = 0;
            while (time <= interval)
            {
                if (!isAlphaOnly)
                {
                    nowColor.r = Mathf.Lerp(fromColor.r, toColor.r, time / interval);
                    nowColor.g = Mathf.Lerp(fromColor.g, toColor.g, time / interval);
                    nowColor.b = Mathf.Lerp(fromColor.b, toColor.b, time / interval);
                }
                nowColor.a = Mathf.Lerp(fromColor.a, toColor.a, time / interval);
                screenTexture.SetPixel(0, 0, nowColor);
                screenTexture.Apply();
                time += Time.deltaTime;
                yield return 0;
            }

            // Set exactly, because the loop's last step can stop short of the end colour.
            if (!isAlphaOnly)
            {
                nowColor = toColor;
            }
            nowColor.a = toColor.a;
            screenTexture.SetPixel(0, 0, nowColor);
            screenTexture.Apply();

            isFading = false;
            // The callback always comes from one of the public methods as a lambda, so it is never
            // null here.
            callback();
        }
    }
}
