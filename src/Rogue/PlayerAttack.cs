namespace Alvimex.Rogue
{
    using UnityEngine;

    /// <summary>
    /// プレイヤーの攻撃: what an enemy takes when this touches it.
    /// </summary>
    public class PlayerAttack : MonoBehaviour
    {
        /// <summary>
        /// ダメージ値: held by the prefab, or set by the code for arrows and sword beams.
        /// </summary>
        public int Atk;
        /// <summary>
        /// 命中率 in percent.
        /// </summary>
        public int HitRate;
    }
}
