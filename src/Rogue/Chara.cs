/*
 * Holds the shared combat state of a fighting character: hit points clamped to the maximum, a base
 * parameter set, and a derived set rebuilt from it. Every change to the base values or to the list
 * of active hooks ends in CalcParameter, which copies the base values and passes them through each
 * hook in order. The combat getters other than GetOriginAtk read the derived set. Damage subtracts
 * defence from an attack, deals at least one point and shows the number; subclasses add their own
 * reactions on top of it.
 */
namespace Alvimex.Rogue
{
    using System.Collections.Generic;
    using UnityEngine;
    using Alvimex.Data;

    /// <summary>
    /// ゲームないで操作できるキャラの１つを指す
    /// ひな型
    /// </summary>
    public abstract class Chara : RogueObj
    {
        /// <summary>
        /// 最大体力の変数
        /// </summary>
        public int maxHp { get; set; }
        /// <summary>
        /// Backing value for hp; in this class it is written only through the clamping setter.
        /// </summary>
        private int _hp;
        /// <summary>
        /// キャラの体力、勝手に更新されないようにアクセサで制御
        /// </summary>
        public int hp
        {
            set
            {
                // Keeps hp within 0..maxHp: with maxHp 20, setting 25 stores 20 and setting -3
                // stores 0. The clamp uses maxHp at the moment of assignment, so a later drop in
                // maxHp does not shrink hp until hp is next set.
                _hp = Mathf.Clamp(value, 0, maxHp);
            }
            get
            {
                return _hp;
            }
        }
        /// <summary>
        /// 戦闘中のキャラの変数
        /// </summary>
        protected Chara battleChara;
        /// <summary>
        /// 効果を適用する前の元のパラメータ
        /// </summary>
        protected Params originParam;
        /// <summary>
        /// Derived parameters read by GetAtk, GetDef, GetAtkSpeed, GetHitRate and GetAvoidRate;
        /// rebuilt by CalcParameter whenever the base values or the hook list change.
        /// </summary>
        protected Params calculatedParam;
        /// <summary>
        /// 敵キャラクター、プレイヤーキャラクターの画像を変更して表示
        /// </summary>
        protected SpriteRenderer spriteRenderer;
        /// <summary>
        /// 今付与されている効果
        /// </summary>
        private List<HookInfo> hookInfos = new List<HookInfo>();
        // Use this for initialization
        protected void Awake()
        {
            // Searches child objects too, so the renderer may sit on a child; Enemy.Init writes
            // its first sprite through this reference.
            spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        }

        #region Getter
        /// <summary>
        /// オリジンダメージとして追加した追加分を足す関数
        /// </summary>
        /// <param name="num">足す値</param>
        public void AddOriginAtk(int num)
        {
            originParam.atk += num;
            // Recalculating keeps the derived attack in step; without it GetAtk would return the
            // old value until the next hook change.
            this.CalcParameter();
        }
        /// <summary>
        /// オリジンディフェンスとして付加した追加分を足す関数
        /// </summary>
        /// <param name="num">足す値</param>
        public void AddOriginDef(int num)
        {
            originParam.def += num;
            this.CalcParameter();
        }
        /// <summary>
        /// 初期のダメージ値
        /// </summary>
        /// <returns>初期のダメージ値</returns>
        public int GetOriginAtk()
        {
            return originParam.atk;
        }
        /// <summary>
        /// ダメージ値
        /// </summary>
        /// <returns>ダメージ値</returns>
        public int GetAtk()
        {
            return calculatedParam.atk;
        }
        /// <summary>
        /// ディフェンス値
        /// </summary>
        /// <returns></returns>
        public int GetDef()
        {
            return calculatedParam.def;
        }

        /// <summary>
        /// 攻撃する速度
        /// </summary>
        /// <returns></returns>
        public float GetAtkSpeed()
        {
            // atkSpeed is stored in tenths of a second: a value of 15 gives 1.5 seconds between
            // attacks. Both Battle loops compare their accumulated time against this, so a larger
            // value means slower attacks.
            return calculatedParam.atkSpeed / 10f;
        }
        public int GetHitRate()
        {
            return calculatedParam.hitRate;
        }
        public int GetAvoidRate()
        {
            return calculatedParam.avoidRate;
        }
        /// <summary>
        /// 計算式
        /// </summary>
        protected void CalcParameter()
        {
            // Starts from the base values every time, so removing a hook undoes its effect instead
            // of leaving it stacked; hooks run in the order they were added, each receiving the
            // previous one's output.
            calculatedParam = originParam;
            foreach (var info in hookInfos)
            {
                calculatedParam = info.hook(calculatedParam);
            }
        }
        #endregion
        /// <summary>
        /// 戦っているキャラクターからダメージを受けた際の処理
        /// </summary>
        /// <param name="atk">攻撃の値</param>
        /// <returns></returns>
        public virtual int Damage(int atk)
        {
            // Defence is subtracted flatly and the result floored at 1: atk 5 against def 7 gives
            // -2, raised to 1, so every hit costs at least one point. The hp setter then clamps at
            // 0.
            int damage = atk - GetDef();
            if (damage <= 0)
            {
                damage = 1;
            }
            hp -= damage;
            RogueEffectManager.Inst.DisplayDamageText(damage.ToString(), Color.red, GetCenter());
            return damage;
        }
        /// <summary>
        /// 今回だけ効果を付加する関数
        /// </summary>
        /// <param name="info">情報</param>
        public void AddHook(HookInfo info)
        {
            // The same HookInfo may be added twice and then runs twice; Remove takes out only the
            // first match.
            hookInfos.Add(info);
            this.CalcParameter();
        }

        /// <summary>
        /// 効果を無効化する関数
        /// </summary>
        /// <param name="info"></param>
        public void RemoveHook(HookInfo info)
        {
            hookInfos.Remove(info);
            this.CalcParameter();
        }
        /// <summary>
        /// キャラが死んでいるか
        /// </summary>
        /// <returns></returns>
        public bool IsDead()
        {
            // Because the setter clamps at 0, this is true exactly when hp has reached 0.
            return hp <= 0;
        }
        public Vector2 GetCenter()
        {
            // Needs a BoxCollider2D on the same object. x is rounded to a whole unit before the
            // offset is added while y is not: at position (3.4, 1.2) with offset (0.5, 0.5) the
            // centre is (3.5, 1.7).
            Vector2 offset = GetComponent<BoxCollider2D>().offset;
            return new Vector2(Mathf.Round(transform.position.x) + offset.x, transform.position.y + offset.y);
        }
    }
}
