/*
 * Drives one enemy: Init copies its stats, sprites and collider size from an EnemyData record,
 * then Update either walks it left or, once a player has collided with it, runs a timed attack
 * loop. Update does nothing until Init has supplied data, and stops once the enemy is dead.
 * Incoming hits arrive through player attack triggers or through Player.Battle calling Damage; the
 * Damage override calls Dead, which launches the body, notifies the manager and destroys the
 * object two seconds later.
 */
namespace Alvimex.Rogue
{
    using Alvimex.Data;
    using Alvimex.ScriptableObjects;
    using UnityEngine;
    using Alvimex.Common;
    using Alvimex.Manager;

    public class Enemy : Chara
    {
        /// <summary>
        /// 攻撃までの経過時間
        /// </summary>
        private float atkTime;
        /// <summary>
        /// 敵の移動速度
        /// </summary>
        private float speed = 7.5f;
        /// <summary>
        /// 敵のデータ
        /// </summary>
        private EnemyData data;
        /// <summary>
        /// アニメーションオブジェクト
        /// </summary>
        private FrameAnimation frameAnimation;

        /// <summary>
        /// This private Awake hides the one in Chara, so base.Awake is called explicitly; without
        /// it spriteRenderer is never set and Init fails when it assigns the sprite.
        /// </summary>
        private void Awake()
        {
            base.Awake();
            // Enemies move in their own Update, which takes the place of RogueObj.Update, so this
            // flag has no effect on them.
            isAutoMove = true;
            // Searched in children; Init calls into it, so an enemy without a FrameAnimation
            // cannot be initialised.
            frameAnimation = GetComponentInChildren<FrameAnimation>();
        }

        /// <summary>
        /// 敵コンポーネントを付け替える際
        /// 初期設定
        /// </summary>
        /// <param name="data">敵のデータ</param>
        public void Init(EnemyData data)
        {
            this.data = data;
            speed = data.Speed;
            // maxHp is assigned first, so the clamp in the hp setter already uses the new maximum.
            this.hp = this.maxHp = data.Hp;
            originParam.hitRate = Consts.DEFAULT_HIT_RATE;
            originParam.atk = data.Atk;
            originParam.atkSpeed = data.AtkSpeed;
            originParam.def = data.Def;
            // Must follow the base writes above, otherwise the getters would return the derived
            // values from before Init.
            this.CalcParameter();
            // The frames are the three EnemyManager cut from this id's sheet; the first is shown
            // until the animation advances.
            Sprite[] sprites = EnemyManager.Inst.GetSprites(data.Id);
            spriteRenderer.sprite = sprites[0];
            frameAnimation.Init(sprites, data.AnimationSpeed);
            // collideサイズ設定
            BoxCollider2D col = GetComponent<BoxCollider2D>();
            // The box takes the rendered sprite's size and is offset by half of it, which puts its
            // lower-left corner on the object's position; GetCenter adds this offset to find the
            // middle.
            col.size = spriteRenderer.bounds.size;
            col.offset = spriteRenderer.bounds.size / 2;
        }

        void Update()
        {
            if (data == null)
            {
                return;
            }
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
                    // Moves left at its own speed plus the world scroll speed: with speed 7.5 and
                    // moveSpeed 3 it shifts 10.5 units per second. This runs whether or not the
                    // manager is in its moving state.
                    transform.AddLocalPositionX((-speed - rogueManager.moveSpeed) * Time.deltaTime);
                }
            }
        }

        /// <summary>
        /// プレイヤーと戦闘するメソッド
        /// </summary>
        private void Battle()
        {
            if (rogueManager.isPaused)
            {
                return;
            }
            // A strike fires once the accumulated time reaches the attack interval, then the timer
            // restarts from zero.
            if (atkTime >= GetAtkSpeed())
            {
                atkTime = 0;
                // 命中判定
                if (Utils.Lottery(GetHitRate()))
                {
                    battleChara.Damage(GetAtk());
                    RogueEffectManager.Inst.Display("Punch", battleChara.GetCenter());
                    SoundManager.Inst.PlaySE("Punch");
                    if (battleChara.IsDead())
                    {
                        // Clearing the target sends the enemy back to walking on its next Update.
                        battleChara = null;
                    }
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
            // Time builds up only while unpaused, because the early return above skips this line.
            atkTime += Time.deltaTime;
        }

        public void OnCollisionEnter2D(Collision2D collision)
        {
            if (collision.gameObject.layer == LayerMask.NameToLayer(Consts.LAYER_PLAYER))
            {
                battleChara = collision.gameObject.GetComponent<Player>();
                // Both sides start with the shorter of the two intervals already elapsed, so the
                // faster fighter strikes at once: with intervals 1.5 and 0.8 both timers start at
                // 0.8, enough for the 0.8 side while the 1.5 side waits another 0.7 seconds.
                atkTime = ((battleChara.GetAtkSpeed() > GetAtkSpeed()) ? GetAtkSpeed() : battleChara.GetAtkSpeed());
                // Calling Battle here lets a faster enemy hit in the collision frame rather than
                // on the next Update.
                Battle();
            }
        }

        public void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject.layer == LayerMask.NameToLayer(Consts.LAYER_PLAYER_ATTACK))
            {
                var atk = collision.gameObject.GetComponent<PlayerAttack>();
                // A miss shows MISS and plays a sound without changing hp.
                if (Utils.Lottery(atk.HitRate))
                {
                    Damage(atk.Atk);
                }
                else
                {
                    RogueEffectManager.Inst.DisplayDamageText(
                        "MISS",
                        Color.white,
                        GetCenter()
                        );
                    SoundManager.Inst.PlaySE("Miss");
                }
            }

        }

        public override int Damage(int atk)
        {
            // Death is checked after the base damage so the kill reaction follows the hp change.
            int damage = base.Damage(atk);
            if (IsDead())
            {
                Dead();
            }
            return damage;
        }

        public void Dead()
        {
            // Forces hp to 0 so IsDead holds even when Dead is called directly.
            this.hp = 0;
            Rigidbody2D rb = GetComponent<Rigidbody2D>();
            // With the collider off, the body no longer collides or triggers while it tumbles.
            GetComponent<Collider2D>().enabled = false;
            // Moving the centre of mass to the collider's middle makes the torque spin the body
            // around its visual centre.
            rb.centerOfMass = GetComponent<BoxCollider2D>().offset;
            rb.AddForce(new Vector2(200, 100));
            rb.AddTorque(-600);

            GetComponentInChildren<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.5f);

            // The manager is told at once; the object itself is destroyed two seconds later,
            // leaving the launched body visible meanwhile.
            this.rogueManager.EnemyDead();
            Destroy(this.gameObject, 2);
        }
    }
}
