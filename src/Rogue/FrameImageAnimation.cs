/*
 * Applies the same timed frame cycling as FrameAnimation to a UI Image instead of a
 * SpriteRenderer, so sprites can be animated in the interface.
 */
namespace Alvimex.Rogue
{
    using UnityEngine;
    using UnityEngine.UI;

    internal class FrameImageAnimation : MonoBehaviour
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
        /// イメージ
        /// </summary>
        private Image image;

        /// <summary>
        /// アニメーションする/しないの変数
        /// </summary>
        public bool IsStop { get; set; }

        private void Awake()
        {
            // The Image has to be on the same object; GetComponent does not look at children here.
            image = GetComponent<Image>();
            IsStop = false;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init(Sprite[] sprites, float changeTime)
        {
            // Neither frameIndex nor animeTime is reset, so a re-initialised animation continues
            // from its old position and an index past the new array is wrapped at the next switch.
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
                // The overshoot past the interval is discarded, so each frame stays up for at
                // least changeTime seconds.
                animeTime = 0;
                frameIndex++;
                // ループする
                frameIndex = (int)Mathf.Repeat(frameIndex, sprites.Length);
                if (frameIndex == sprites.Length)
                {
                    // 手が上がったり下がったりするからindex=0だけ変えると下がる
                    image.sprite = sprites[1];
                }
                else
                {
                    image.sprite = sprites[frameIndex];
                }
            }
        }
    }
}
