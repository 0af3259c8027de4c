/*
 * Controls the player character: it fights the enemy it collides with on a timer, picks up items
 * on trigger contact while there is room, counts kills toward levels, and applies timed status
 * effects. While not fighting and not paused, each Update tells the manager to run and lets
 * recovery note the movement; a collision with an enemy stops the run and starts the fight. Timed
 * effects pair a hook or flag with an InvokeTimer whose callback undoes it. Death disables input,
 * launches the body and calls the manager's GameOver 1.5 seconds later.
 */
namespace Alvimex.Rogue
{
    using Alvimex.Common;
    using Alvimex.Data;
    using Alvimex.Manager;
    using Alvimex.ScriptableObjects;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// プレイヤークラス
    /// </summary>
    public class Player : Chara
    {
        /// <summary>
        /// Copied for every timed effect: each AtkUp, DefUp or SpeedUp use makes its own copy,
        /// while Regene reuses a single one.
        /// </summary>
        [SerializeField]
        private InvokeTimer invokeTimerPrefab;
        private LvUp lvUp;
        private EnergyBar lvBar;
        /// <summary>
        /// プレイヤーのレベルの変数
        /// </summary>
        public int lv { get; private set; }
        /// <summary>
        /// 敵を何体を倒したかの変数
        /// </summary>
        public int killCount { get; private set; }
        /// <summary>
        /// 効果中の強化アイテムの使用数の辞書
        /// </summary>
        public Dictionary<string, int> useCount { get; private set; }
        /// <summary>
        /// アイテムウィンドウ
        /// </summary>
        public ItemsWindow itemsWindow { get; set; }
        /// <summary>
        /// プレイヤーの回復処理
        /// </summary>
        public Recovery recovery { get; private set; }
        /// <summary>
        /// Seconds accumulated toward the next swing, compared with GetAtkSpeed in Battle.
        /// </summary>
        private float incAtkTime;
        /// <summary>
        /// Created on the first Regene use and kept, so later uses re-arm or extend this same
        /// timer.
        /// </summary>
        private InvokeTimer regeneInvokeTimer;

        private void Awake()
        {
            // This Awake hides the one in Chara, so base.Awake has to be called for spriteRenderer
            // to be set.
            base.Awake();
            recovery = new Recovery(this);
            lv = 1;
            // maxHp is assigned first so the hp clamp already uses the new maximum.
            hp = maxHp = Consts.DEFAULT_HP;
            SetDefaultParam();
            useCount = new Dictionary<string, int>();
            // The three Up ids are seeded at 0 so the increment in UseUpItem finds a key;
            // UseUpItem must only receive these ids.
            useCount["AtkUp"] = 0;
            useCount["DefUp"] = 0;
            useCount["SpeedUp"] = 0;
            // GameObject.Find only finds active objects, so objects named LvUp and LvBar have to
            // be active in the scene at this point.
            lvUp = GameObject.Find("LvUp").GetComponent<LvUp>();
            lvBar = GameObject.Find("LvBar").GetComponent<EnergyBar>();
        }

        void Start()
        {
            // プレイヤーをアイテムウィンドウに与える。
            itemsWindow.Init(this, this.rogueManager);
        }

        /// <summary>
        /// 初期設定
        /// </summary>
        public void SetDefaultParam()
        {
            originParam.atk = 5;
            originParam.def = 1;
            originParam.atkSpeed = Consts.DEFAULT_ATK_SPEED;
            originParam.hitRate = Consts.DEFAULT_HIT_RATE;
            this.CalcParameter();
        }

        void Update()
        {
            if (IsDead())
            {
                return;
            }
            if (battleChara != null)
            {
                Battle();
            }
            else
            {
                if (!rogueManager.isPaused)
                {
                    // Called on every unpaused frame while not fighting, not only once when a
                    // fight ends.
                    rogueManager.StartRun();
                    recovery.Moved();
                }
            }
        }

        private void Battle()
        {
            if (rogueManager.isPaused)
            {
                return;
            }
            if (incAtkTime >= GetAtkSpeed())
            {
                incAtkTime = 0;
                if (Utils.Lottery(GetHitRate()))
                {
                    // An Enemy's Damage calls its Dead when hp reaches 0, so IsDead right after
                    // separates a killing blow from a normal hit.
                    battleChara.Damage(GetAtk());
                    if (battleChara.IsDead())
                    {
                        RogueEffectManager.Inst.Display("SlashYoko", battleChara.transform.position);
                        SoundManager.Inst.PlaySE("SlashYoko");
                        // Clearing the target lets the next Update resume the run.
                        battleChara = null;
                    }
                    else
                    {
                        RogueEffectManager.Inst.Display("Slash", battleChara.transform.position);
                        SoundManager.Inst.PlaySE("Slash");
                    }
                    // 武器を使用する回数を増やす
                    itemsWindow.WeaponUse();
                }
                else
                {
                    RogueEffectManager.Inst.DisplayDamageText(
                        "MISS",
                        Color.white,
                        battleChara.GetCenter()
                        );
                    SoundManager.Inst.PlaySE("Miss");
                }
            }
            incAtkTime += Time.deltaTime;
        }

        /// <summary>
        /// 当たり判定の処理
        /// </summary>
        /// <param name="collision"></param>
        public void OnCollisionEnter2D(Collision2D collision)
        {
            if (collision.gameObject.layer == LayerMask.NameToLayer(Consts.LAYER_ENEMY))
            {

                // The scroll stops first; the enemy's own collision handler starts its side of the
                // fight.
                rogueManager.StopRun();

                battleChara = collision.gameObject.GetComponent<Enemy>();
                // Same starting rule as the enemy uses: the shorter of the two intervals counts as
                // already elapsed, so the faster side strikes first.
                incAtkTime = ((battleChara.GetAtkSpeed() > GetAtkSpeed()) ? GetAtkSpeed() : battleChara.GetAtkSpeed());
            }
        }
        /// <summary>
        /// アイテムを手に入れるときの処理
        /// </summary>
        /// <param name="collision"></param>
        public void OnTriggerEnter2D(Collider2D collision)
        {
            // When the inventory is full the trigger is ignored and the item stays in the world.
            if (collision.gameObject.layer == LayerMask.NameToLayer(Consts.LAYER_ITEM) && CanAddItem())
            {
                var itemObj = collision.gameObject.GetComponent<ItemObj>();
                ItemData itemData = itemObj.item;
                Destroy(collision.gameObject);
                SoundManager.Inst.PlaySE("GetItem");
                itemsWindow.AddItem(itemData);
            }
        }

        public void OnCollisionExit2D(Collision2D collision)
        {
            if (collision.gameObject.layer == LayerMask.NameToLayer(Consts.LAYER_ENEMY))
            {
                Debug.Log("OKOKOKOK");
            }
        }

        private bool CanAddItem()
        {
            return itemsWindow.CountItem() < Consts.MAX_ITEMS;
        }

        public override int Damage(int atk)
        {
            int damage = base.Damage(atk);
            // ShieldUse runs on every hit taken, including the final one.
            itemsWindow.ShieldUse();
            if (IsDead())
            {
                // Input stays disabled until ToGameOver turns it back on.
                GameManager.Inst.DisableInput();
                Rigidbody2D rb = GetComponent<Rigidbody2D>();
                // Freeing the constraints lets the force and torque tip the body over.
                rb.constraints = RigidbodyConstraints2D.None;
                rb.centerOfMass = GetComponent<BoxCollider2D>().offset;
                rb.AddForce(new Vector2(-2000, 1000));
                rb.AddTorque(-600);
                GetComponent<Collider2D>().enabled = false;
                GetComponentInChildren<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.5f);
                Destroy(this.gameObject, 2);
                // 1.5 seconds comes before the Destroy at 2 seconds, so ToGameOver still runs on a
                // live object.
                Invoke("ToGameOver", 1.5f);
            }
            return damage;
        }
        private void ToGameOver()
        {
            GameManager.Inst.EnableInput();
            rogueManager.GameOver();
        }

        /// <summary>
        /// 敵を倒したときの処理
        /// </summary>
        public void EnemyKilled()
        {
            // Every fifth kill shows the bar full at 5, then BarReset empties it half a second
            // later: kill 4 shows 4, kill 5 shows 5 then 0, kill 6 shows 1.
            killCount++;
            // レベルが上がったときにbarをリセットする
            if (killCount % 5 == 0)
            {
                lvBar.valueCurrent = 5;
                Invoke("BarReset", 0.5f);
            }
            else
            {
                lvBar.valueCurrent = killCount % 5;

            }
            if (killCount % 5 == 0)
            {
                LvUp();
            }
        }
        /// <summary>
        /// レベルバーを現在の撃破数に合わせる
        /// </summary>
        private void BarReset()
        {
            lvBar.valueCurrent = killCount % 5;
        }

        /// <summary>
        /// プレイヤーのレベルを上げる処理
        /// </summary>
        private void LvUp()
        {
            lv++;
            // The integer Random.Range excludes its upper bound, so maxHp gains 3 to 7; hp rises
            // by the same amount after maxHp, so the clamp allows the full gain.
            int value = UnityEngine.Random.Range(3, 8);
            maxHp += value;
            hp += value;
            // Each level adds 1 base attack, and levels 5, 10, 15 and so on also add 1 base
            // defence.
            AddOriginAtk(1);
            if (lv % 5 == 0)
            {
                AddOriginDef(1);
            }
            SoundManager.Inst.PlaySE("LevelUp");
            StartCoroutine(lvUp.Show());
        }

        /// <summary>
        /// 敵を倒さずにプレイヤーのレベルを上げる
        /// </summary>
        public void ForceLvUp()
        {
            killCount += 5;
            LvUp();
        }
        /// <summary>
        /// HPが最大HPの2割以下か
        /// </summary>
        /// <returns>2割以下ならtrue,それ以外ならfalse</returns>
        public bool IsCrisis()
        {
            // Compared as a double: with maxHp 22 the threshold is 4.4, so hp 4 or lower counts as
            // crisis.
            return maxHp * 0.2 >= hp;
        }

        /// <summary>
        /// 指定した時間だけリジェネ状態にする
        /// </summary>
        /// <param name="time"></param>
        public void UseRegene(int time)
        {
            // The flag turns on at once; the timer callback is only responsible for switching it
            // off.
            recovery.isRegene = true;
            if (regeneInvokeTimer == null)
            {
                regeneInvokeTimer = Instantiate(invokeTimerPrefab);
            }
            // If this timer is still waiting, Set pushes its deadline later by time; after it has
            // fired, a new deadline starts from now.
            regeneInvokeTimer.Set(() =>
            {
                recovery.isRegene = false;
            }, time);
        }

        /// <summary>
        /// アイテム効果
        /// </summary>
        /// <param name="item">効果を与える変数</param>
        public void UseUpItem(ItemData item)
        {
            // セットするにはInvokeTimerに渡さないといけないので、あらかじめ設定しておく。
            HookInfo hook = new HookInfo();
            // Each use builds its own closure over item. SpeedUp subtracts because a lower
            // atkSpeed means shorter intervals: atkSpeed 15 minus Param2 5 gives 1.0 second
            // instead of 1.5.
            hook.hook = param =>
            {
                if(item.Id == "AtkUp")
                {
                    param.atk += item.Param2;
                }
                else if(item.Id == "DefUp")
                {
                    param.def += item.Param2;
                }
                else if(item.Id == "SpeedUp")
                {
                    param.atkSpeed -= item.Param2;
                }
                return param;
            };
            AddHook(hook);
            // Counts how many effects of each kind are active at the same moment.
            useCount[item.Id]++;
            // Each use gets its own timer, so overlapping uses stack, and each removes only its
            // own hook after Param1 seconds.
            var timer = Instantiate(invokeTimerPrefab);
            timer.Set(() =>
            {
                // 効果終了。
                RemoveHook(hook);
                useCount[item.Id]--;
                // The timer object is destroyed from inside its own callback once the effect has
                // ended.
                Destroy(timer.gameObject);
            },item.Param1);

        }
    }
}
