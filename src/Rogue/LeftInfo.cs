/*
 * Shows the player's attack, defense and attack speed each physics step, turning each green while
 * the matching boost in player.useCount is active and white otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using Alvimex.Data;

namespace Alvimex.Rogue{
    public class LeftInfo : MonoBehaviour{
        [SerializeField] private Text atkText, atkSpeedText, defText;
        public Player player { get; set; }

        private void FixedUpdate() {
            if(player == null) return;
            atkText.text = player.GetAtk().ToString();
            defText.text = player.GetDef().ToString();
            // Scaled by 10 before comparing with Consts.DEFAULT_ATK_SPEED: equal shows 普通, lower
            // shows 速い, higher shows 遅い, so a smaller value means faster attacks.
            float atkSpeed = player.GetAtkSpeed() * 10;
            if(atkSpeed == Consts.DEFAULT_ATK_SPEED){
                atkSpeedText.text = "普通";
            }else if(atkSpeed < Consts.DEFAULT_ATK_SPEED){
                atkSpeedText.text = "速い";
            }else{
                atkSpeedText.text = "遅い";
            }

            if(player.useCount["AtkUp"] > 0){
                atkText.color = Color.green;
            }else{
                atkText.color = Color.white;
            }
            if(player.useCount["DefUp"] > 0){
                defText.color = Color.green;
            }else{
                defText.color = Color.white;
            }
            if(player.useCount["SpeedUp"] > 0){
                atkSpeedText.color = Color.green;
            }else{
                atkSpeedText.color = Color.white;
            }
        }
    }
}
