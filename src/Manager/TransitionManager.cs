/*
 * Changes scene behind a black full-screen fade. Input is turned off through GameManager, the
 * overlay alpha rises to 1, the level is loaded, an optional pause passes, and the alpha falls
 * back to 0. Input is then restored, and if an object tagged SceneRoot exists, it is told the fade
 * has finished. OnGUI draws only while isFading is set.
 */
using System.Collections;
using Alvimex.Common;
using UnityEngine;

namespace Alvimex.Manager
{
    public class TransitionManager : PersistentSingletonMonoBehaviour<TransitionManager>
    {
        private Texture2D blackTexture;
        private float fadeAlpha;
        public bool isFading { get; private set; }

        public void Awake()
        {
            isFading = false;

            blackTexture = new Texture2D(1, 1, TextureFormat.RGB24, false);
            // The texture is white; OnGUI tints it black through GUI.color, whose alpha sets how
            // dark the screen gets.
            blackTexture.SetPixel(0, 0, Color.white);
            blackTexture.Apply();
        }

        public void OnGUI()
        {
            if (!isFading) return;

            GUI.color = new Color(0, 0, 0, fadeAlpha);
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackTexture);
        }

        public void LoadLevel(string scene, float interval = 0.5f, float pauseTime = 0)
        {
            StartCoroutine(TransScene(scene, interval, pauseTime));
        }

        private IEnumerator TransScene(string scene, float interval, float pauseTime)
        {
            GameManager.Inst.DisableInput();
            isFading = true;

            float time = 0f;
            while (time <= interval)
            {
                fadeAlpha = Mathf.Lerp(0f, 1f, time / interval);
                time += Time.deltaTime;
                yield return 0;
            }

            // Loading happens while the screen is fully black, and pauseTime then holds the black
            // screen a little longer.
            Application.LoadLevel(scene);
            yield return new WaitForSeconds(pauseTime);

            time = 0f;
            while (time <= interval)
            {
                fadeAlpha = Mathf.Lerp(1f, 0f, time / interval);
                time += Time.deltaTime;
                yield return 0;
            }

            GameManager.Inst.EnableInput();

            // The lookup runs after the fade-in, so OnFadeComplete is called only once the screen
            // is clear again.
            var sceneRoot = GameObject.FindGameObjectWithTag("SceneRoot");
            if (sceneRoot != null) sceneRoot.GetComponent<SceneRoot>().OnFadeComplete();

            isFading = false;
        }
    }
}
