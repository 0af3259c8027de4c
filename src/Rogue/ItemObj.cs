/*
 * Represents an item lying in the world: SetItem stores its data and shows the icon named by the
 * item's Type, and Update scrolls it left with the world while the manager is moving and not
 * paused. The player picks up the stored data on trigger contact.
 */
namespace Alvimex.Rogue
{
    using Alvimex.ScriptableObjects;
    using UnityEngine;

    /// <summary>
    /// ゲーム中で生成されるアイテム
    /// </summary>
    public class ItemObj : RogueObj
    {
        /// <summary>
        /// スプライトレンダラー
        /// </summary>
        [SerializeField]
        private SpriteRenderer sr;
        /// <summary>
        /// アイテムの変数
        /// </summary>
        public ItemData item { get; private set; }

        private void Awake()
        {
            // Scrolling comes from this class's own Update, which replaces the base class loop.
            isAutoMove = false;
        }

        /// <summary>
        /// 移動中はスクロールし、画面外に出たら削除する
        /// </summary>
        void Update()
        {
            if (!rogueManager)
            {
                return;
            }
            if (rogueManager.moving && !rogueManager.isPaused)
            {
                transform.AddLocalPositionX(-rogueManager.moveSpeed * Time.deltaTime);
                // Removal is checked only while scrolling, so an item left of x = -1 stays while
                // the world is stopped or paused.
                if (transform.position.x < -1)
                {
                    Destroy(this.gameObject);
                }
            }
        }
        /// <summary>
        /// アイテムをセットする
        /// </summary>
        /// <param name="item">セットしたアイテム</param>
        public void SetItem(ItemData item)
        {
            // GetIcon throws if no icon carries the item's Type as its name.
            sr.sprite = ItemManager.Inst.GetIcon(item.Type);
            this.item = item;
        }
    }
}
