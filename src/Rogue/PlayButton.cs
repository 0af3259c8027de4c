/*
 * Toggles pause through rogueManager and sets the sprite to the next action, play while paused and
 * pause while running; any click also hides the start icon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Alvimex.Rogue{
    public class PlayButton : MonoBehaviour{
        [SerializeField] private Sprite play, pause;
        [SerializeField] private Image buttonImage;
        [SerializeField] private RogueManager rogueManager;
        [SerializeField] private GameObject startIcon;

        public void OnClick(){
            if(startIcon.activeSelf)
                startIcon.SetActive(false);
            rogueManager.Pause();
            if(rogueManager.isPaused){
                buttonImage.sprite = play;
            }else{
                buttonImage.sprite = pause;
            }
        }
    }
}
