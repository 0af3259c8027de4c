/*
 * Base for world objects that scroll with the game: when isAutoMove is set, Update moves the
 * object left at the manager's speed while the manager is moving and not paused, and any object
 * past x = -1 is destroyed. Enemy, ItemObj and Player declare their own Update, which replaces
 * this loop for them.
 */
namespace Alvimex.Rogue
{
    using UnityEngine;

    /// <summary>
    /// ItemObjとCharaは此方を継承する
    /// </summary>
    public partial class RogueObj : MonoBehaviour
    {
        /// <summary>
        /// 最大ダメージ数
        /// </summary>
        protected int maxDamage;

        private void Awake()
        {
            isAutoMove = true;
        }

        private void Update()
        {
            if (!rogueManager)
            {
                return;
            }
            if (rogueManager.moving && !rogueManager.isPaused && isAutoMove)
            {
                transform.AddLocalPositionX(-rogueManager.moveSpeed * Time.deltaTime);
            }
            // Unlike in ItemObj, the off-screen check here runs even while the world is stopped or
            // paused.
            if (transform.position.x < -1)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
