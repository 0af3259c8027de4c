/*
 * Cycles a SpriteRenderer on the same object through a sprite array, switching frames whenever the
 * accumulated time reaches the change interval. Init supplies the frames and interval, and IsStop
 * freezes the current frame. The sprites must be set, in the inspector or through Init, before the
 * first switch.
 */
namespace Alvimex.Rogue
{
    using UnityEngine;
    internal class FrameAnimation : MonoBehaviour
    {
        /// <summary>
        /// 画像を切り替えるまでの時間
        /// </summary>
        [SerializeField]
        private float chagneTime;
        /// <summary>
        /// 画像の何枚目か
        /// </summary>
        [SerializeField]
        private int frameIndex;
        /// <summary>
        /// 画像
        /// </summary>
        [SerializeField]
        private Sprite[] sprites;
        /// <summary>
        /// アニメーションの時間
        /// </summary>
        private float animeTime;
        /// <summary>
        /// スプライトレンダラー
        /// </summary>
        private SpriteRenderer sr;

        /// <summary>
        /// アニメーションする/しないの変数
        /// </summary>
        public bool IsStop { get; set; }

        private void Awake()
        {
            sr = GetComponent<SpriteRenderer>();
            IsStop = false;
        }

        public void Init(Sprite[] sprites, float changeTime)
        {
            // Neither frameIndex nor animeTime is reset, so a re-initialised animation continues
            // from its old position; an index beyond the new array is wrapped at the next switch.
            this.chagneTime = changeTime;
            this.sprites = sprites;
        }

        void Update()
        {
            if (IsStop)
            {
                return;
            }
            // 時間測定
            animeTime += Time.deltaTime;
            if (animeTime >= chagneTime)
            {
                // The timer restarts at zero rather than keeping the overshoot, so each frame
                // lasts at least the interval.
                animeTime = 0;
                frameIndex++;
                // ループする
                frameIndex = (int)Mathf.Repeat(frameIndex, sprites.Length);
                if (frameIndex == sprites.Length)
                {
                    // 手が上がったり下がったりするからindex=0だけ変えると下がる
                    sr.sprite = sprites[1];
                }
                else
                {
                    sr.sprite = sprites[frameIndex];
                }
            }
        }
    }
}
