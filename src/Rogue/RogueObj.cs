namespace Alvimex.Rogue
{
    using UnityEngine;

    /// <summary>
    /// ItemObjとCharaは此方を継承する
    /// </summary>
    public class RogueObj : MonoBehaviour
    {
        /// <summary>
        /// ローグゲームの処理をするクラス
        /// </summary>
        [SerializeField]
        protected RogueManager rogueManager;
        /// <summary>
        /// 自動的に動くかのフラグ
        /// </summary>
        protected bool isAutoMove;
        /// <summary>
        /// 最大ダメージ数
        /// </summary>
        protected int maxDmage;

        private void Awake()
        {
            isAutoMove = true;
        }

        private void Update()
        {
            // Objects with no manager assigned stay put and are never culled.
            if (!rogueManager)
            {
                return;
            }
            if (rogueManager.moving && !rogueManager.isPaused && isAutoMove)
            {
                transform.AddLocalPositionX(-rogueManager.moveSpeed * Time.deltaTime);
            }
            // Culled one unit past the left edge, whether or not it moved.
            if (transform.position.x < -1)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
