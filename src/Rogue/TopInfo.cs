/*
 * Draws level, HP as current/max and the goal distance cut to whole km, so 12.8 shows "12km";
 * player must be set before Draw.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Alvimex.Rogue{
    public class TopInfo : MonoBehaviour{
        [SerializeField] private Text lvText, hpText, goalText;
        public Player player { get; set; }

        public void Draw(float goal){
            lvText.text = player.lv.ToString();
            hpText.text = player.hp.ToString() + "/" + player.maxHp.ToString();
            goalText.text = ((int)goal).ToString() + "km";
            // In a crisis every text turns red; otherwise all are white except HP, which is green
            // while regeneration is active.
            if(player.IsCrisis()){
                lvText.color = Color.red;
                hpText.color = Color.red;
                goalText.color = Color.red;
            }else{
                lvText.color = Color.white;
                goalText.color = Color.white;
                if(player.recovery.isRegene){
                    hpText.color = Color.green;
                }else{
                    hpText.color = Color.white ;
                }
            }
        }
    }
}
