/*
 * Keeps this object alive across scene loads and switches UI input off and on by enabling or
 * disabling an EventSystem found on it or its children; isSaved is a flag that other code sets and
 * reads.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Alvimex.Manager
{
    public class GameManager : SingletonMonoBehaviour<GameManager>
    {
        private EventSystem eventSystem;
        public bool isSaved { get; set; }

        //Awakeはシーンを移動やシーンをリセットしても生き残る..
        void Awake()
        {
            DontDestroyOnLoad(gameObject);
            // GetComponentInChildren also searches this object itself, and both input methods
            // below rely on what it finds.
            eventSystem = GetComponentInChildren<EventSystem>();
        }

        public void DisableInput()
        {
            eventSystem.enabled = false;
        }

        public void EnableInput()
        {
            eventSystem.enabled = true;
        }

        public void LoadAll()
        {

        }

        public void SaveAll()
        {

        }
    }
}
