/*
 * Loads item definitions from a resource asset and item icons from a sprite folder at Awake, and
 * carries out the effect of a used item. UseItem switches on the item id: some ids change the
 * player's hp, maximum or base stats directly, some hand off to Player for timed effects, and some
 * only spawn an effect object through RogueEffectManager and play a sound. Two ids run their
 * outcome half a second later in a coroutine on this manager. Ids not listed do nothing.
 */
namespace Alvimex.Rogue
{
    using System.Collections.Generic;
    using UnityEngine;
    using Alvimex.ScriptableObjects;
    using Alvimex.Data;
    using Alvimex.Manager;
    using Alvimex.Common;

    /// <summary>
    /// アイテムを管理するクラス
    /// </summary>
    internal class ItemManager : SingletonMonoBehaviour<ItemManager>
    {
        /// <summary>
        /// アイテムのリストの変数
        /// </summary>
        private List<ItemData> items;
        /// <summary>
        /// アイテムの名前と画像をセットにしてリストにする
        /// </summary>
        private Dictionary<string, Sprite> icons = new Dictionary<string, Sprite>();
        private static Dictionary<string, int> bc;

        /// <summary>
        /// ゲーム開始時
        /// </summary>
        private void Awake()
        {
            ItemListAsset asset = Resources.Load("Assets/" + Consts.ASSET_ITEM, typeof(ItemListAsset)) as ItemListAsset;
            // Instantiating the asset gives a copy, so changes to the list itself do not reach the
            // loaded asset.
            ItemListAsset assetInstance = Instantiate(asset);
            this.items = assetInstance.items;

            // アイテムの画像を取得。
            Sprite[] tmpIcons = Resources.LoadAll<Sprite>("Sprites/Icons");
            foreach (var icon in tmpIcons)
            {
                // Keyed by sprite name, a later sprite with the same name replacing an earlier
                // one; ItemObj looks icons up by the item's Type, so Type values have to match
                // these names.
                icons[icon.name] = icon;
            }
        }

        /// <summary>
        /// ランダムでアイテムを１つ取得する
        /// </summary>
        /// <returns>ランダムで決定されたアイテム</returns>
        public ItemData RandomGet()
        {
            return items.PickRandom();
        }

        /// <summary>
        /// アイテムの画像を指定してもらい、取得する
        /// </summary>
        /// <param name="name">取得したいアイテムの画像</param>
        /// <returns>指定したアイテムの画像</returns>
        public Sprite GetIcon(string name)
        {
            // An unknown name throws KeyNotFoundException.
            return icons[name];
        }

        /// <summary>
        /// アイテムを使用する
        /// </summary>
        /// <param name="player">プレイヤー</param>
        /// <param name="item">使用するアイテム</param>
        public void UseItem(Player player, ItemData item)
        {
            switch (item.Id)
            {
                case "Heal":
                    int value = item.Param1;
                    // The hp setter caps the result at maxHp: at 18 of 20 with Param1 10, hp
                    // becomes 20.
                    player.hp += value;
                    SoundManager.Inst.PlaySE(item.Id);
                    RogueEffectManager.Inst.Display(item.Id, player.transform.position);
                    RogueEffectManager.Inst.DisplayDamageText(value.ToString(), Color.green, player.GetCenter());
                    break;
                case "Regene":
                    RogueEffectManager.Inst.Display("Heal", player.transform.position);
                    SoundManager.Inst.PlaySE("StatusUp");
                    // Param1 is passed as the regeneration length in seconds; Player keeps one
                    // timer for it, so a second use while active extends it.
                    player.UseRegene(item.Param1);
                    break;
                case "AtkUp":
                case "DefUp":
                case "SpeedUp":
                    RogueEffectManager.Inst.Display("Heal", player.transform.position);
                    SoundManager.Inst.PlaySE("StatusUp");
                    // All three ids share this path; Player.UseUpItem reads the id itself to
                    // decide which stat its timed hook changes.
                    player.UseUpItem(item);
                    break;
                case "MaxHpUp":
                    // Only the maximum grows; current hp stays where it is until healed.
                    player.maxHp += item.Param1;
                    RogueEffectManager.Inst.Display("Heal", player.transform.position);
                    SoundManager.Inst.PlaySE("MaxUp");
                    break;
                case "MaxAtkUp":
                    // Unlike the timed hooks of the Up items, this goes into the base values that
                    // CalcParameter starts from, so it lasts.
                    player.AddOriginAtk(item.Param1);
                    RogueEffectManager.Inst.Display("Heal", player.transform.position);
                    SoundManager.Inst.PlaySE("MaxUp");
                    break;
                case "MaxDefUp":
                    player.AddOriginDef(item.Param1);
                    RogueEffectManager.Inst.Display("Heal", player.transform.position);
                    SoundManager.Inst.PlaySE("MaxUp");
                    break;
                case "Jump":
                    SoundManager.Inst.PlaySE(item.Id);
                    // A single upward impulse; the height it produces depends on the player's
                    // Rigidbody2D mass and gravity.
                    player.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 4500));
                    break;
                case "Gamble":
                    SoundManager.Inst.PlaySE("Spell");
                    // Integer division rounds down: 7 hp becomes 3 and 1 hp becomes 0.
                    player.hp = player.hp / 2;
                    player.itemsWindow.ForGamble();
                    break;
                case "Fire":
                    RogueEffectManager.Inst.Display(item.Id, new Vector2(player.transform.position.x + 1, player.transform.position.y));
                    SoundManager.Inst.PlaySE(item.Id);
                    break;
                case "Thunder":
                    // Thunder strikes at three fixed world positions, not relative to the player.
                    RogueEffectManager.Inst.Display(item.Id, new Vector2(15, 15));
                    RogueEffectManager.Inst.Display(item.Id, new Vector2(20, 15));
                    RogueEffectManager.Inst.Display(item.Id, new Vector2(25, 15));
                    SoundManager.Inst.PlaySE(item.Id);
                    break;
                case "SwordBeam":
                    var beam = RogueEffectManager.Inst.Display(item.Id, new Vector2(player.transform.position.x + 0.5f, player.transform.position.y + 0.5f));
                    // The beam carries the player's derived attack, so active AtkUp hooks count;
                    // ShotArrow, by contrast, uses the base attack.
                    beam.GetComponent<PlayerAttack>().Atk = player.GetAtk();
                    SoundManager.Inst.PlaySE(item.Id);
                    break;
                case "Light":
                    RogueEffectManager.Inst.Display(item.Id, new Vector2(player.transform.position.x + 3, player.transform.position.y));
                    SoundManager.Inst.PlaySE(item.Id);
                    break;
                case "Present":
                    SoundManager.Inst.PlaySE("Spell");
                    // The inventory is counted when the callback runs half a second later, not
                    // when the item is used.
                    var callback = new Callback(() =>
                    {
                        if (player.itemsWindow.CountItem() < 1)
                        {
                            SoundManager.Inst.PlaySE("SpellMiss");
                        }
                        else
                        {
                            player.itemsWindow.RandomDiscard();
                            // Adding 999 is clamped to maxHp by the setter, which fills hp
                            // completely; the shown text stays 999.
                            player.hp += 999;
                            RogueEffectManager.Inst.Display("Heal", player.transform.position);
                            RogueEffectManager.Inst.DisplayDamageText("999", Color.green, player.GetCenter());
                        }
                    });
                    // The coroutine runs on this manager, so the delayed effect only happens while
                    // this object stays active.
                    StartCoroutine(Utils.Wait(callback, 0.5f));
                    break;
                case "Sacrifice":
                    SoundManager.Inst.PlaySE("Spell");
                    var callback2 = new Callback(() =>
                    {
                        if (player.itemsWindow.CountItem() < 1)
                        {
                            SoundManager.Inst.PlaySE("SpellMiss");
                        }
                        else
                        {
                            player.itemsWindow.RandomDiscard();
                            // ForceLvUp adds five kills, which leaves killCount % 5 unchanged and
                            // so keeps the level bar aligned.
                            player.ForceLvUp();
                        }
                    });
                    StartCoroutine(Utils.Wait(callback2, 0.5f));
                    break;
            }
        }
    }
}
