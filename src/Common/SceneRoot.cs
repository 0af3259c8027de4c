/*
 * Makes sure a GameManager exists before a scene starts. If none is found, Awake loads the
 * GameManager scene additively, deactivates this root and reloads the active scene shortly after.
 * Once one exists, enabling the root sets the background music and registers it as
 * MySceneManager's current scene.
 */
using UnityEngine;

using Alvimex.Manager;
using UnityEngine.SceneManagement;

namespace Alvimex.Common
{
    public class SceneRoot : MonoBehaviour
    {
        [SerializeField]
        private string bgmName;

        /// <summary>
        /// Set only when Awake finds a GameManager, so OnEnable does nothing on the first, aborted
        /// pass.
        /// </summary>
        private bool loaded = false;

        protected void Awake()
        {
            if (GameObject.FindObjectsOfType(typeof(GameManager)).Length == 0)
            {
                SceneManager.LoadScene("GameManager", LoadSceneMode.Additive);

                gameObject.SetActive(false);

                // After 0.1 seconds, Test reloads the active scene so its root runs Awake again.
                Invoke("Test", 0.1f);
                return;
            }
            else
            {
                loaded = true;
            }

        }

        public void Test()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        protected void Start()
        {
        }

        protected void OnEnable()
        {
            if (!loaded)
            {
                return;
            }

            if (!string.IsNullOrEmpty(bgmName))
            {
                // The value "Stop" is a command to stop music, not a track name.
                if (bgmName == "Stop")
                {
                    SoundManager.Inst.StopBGM();
                }
                else
                {
                    SoundManager.Inst.PlayBGM(bgmName);
                }
            }

            MySceneManager.Inst.current = this;
        }

        void Update()
        {
        }

        public virtual void OnFadeComplete()
        {
        }
    }
}
