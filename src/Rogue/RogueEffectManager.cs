/*
 * Spawns visual effect objects by name, floating damage text and arrows. Effect prefabs are loaded
 * from a resources folder at Awake and keyed by prefab name. Display copies one to a position,
 * gives it this manager's RogueManager reference and returns the copy so callers can adjust it, as
 * ItemManager does for the sword beam's attack.
 */
namespace Alvimex.Rogue
{
    using System.Collections.Generic;
    using Alvimex.Manager;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// エフェクトの生成を管理するクラス（SingletonMonoBehaviour継承）
    /// </summary>
    public class RogueEffectManager : SingletonMonoBehaviour<RogueEffectManager>
    {
        /// <summary>
        /// ローグゲームの処理を管理するクラスの変数
        /// </summary>
        [SerializeField]
        private RogueManager rogueManager;
        /// <summary>
        /// ダメージ時のテキストの変数
        /// </summary>
        [SerializeField]
        private DamageText damageTextPrefab;
        [SerializeField]
        private Arrow arrowPrefab;
        private Dictionary<string, RogueEffect> effects = new Dictionary<string, RogueEffect>();

        private void Awake()
        {
            var rogueEffects = Resources.LoadAll<RogueEffect>("RogueEffects");

            foreach (var effect in rogueEffects)
            {
                // When two prefabs share a name, the later one replaces the earlier.
                effects[effect.name] = effect;
            }
        }

        /// <summary>
        /// エフェクト表示処理を行う関数
        /// </summary>
        /// <param name="name">エフェクトの名前</param>
        /// <param name="pos">エフェクトを表示する座標</param>
        public RogueEffect Display(string name, Vector2 pos)
        {
            // An unknown effect name throws KeyNotFoundException before anything is created.
            var effect = Instantiate(effects[name], pos, Quaternion.identity);
            // 委譲（押し付ける）
            effect.rogueManager = this.rogueManager;
            return effect;
        }

        /// <summary>
        /// ダメージ表示処理
        /// </summary>
        /// <param name="text">表示したいテキスト</param>
        /// <param name="color">色</param>
        /// <param name="pos">表示するテキストの座標</param>
        public void DisplayDamageText(string text, Color color, Vector2 pos)
        {
            // The text appears half a unit above the given point.
            var damageText = Instantiate(damageTextPrefab, new Vector2(pos.x, pos.y + 0.5f), Quaternion.identity);
            damageText.Display(text, color);
        }

        public void ShotArrow(Player player)
        {
            var arrow = Instantiate(arrowPrefab);
            // Only x is set; the arrow's y and z come from the prefab.
            arrow.transform.SetLocalPositionX(player.transform.position.x + 0.5f);
            SoundManager.Inst.PlaySE("Arrow");
            // Uses the base attack, so timed AtkUp hooks do not raise the arrow's damage.
            arrow.gameObject.GetComponent<PlayerAttack>().Atk = player.GetOriginAtk();
        }
    }
}
