namespace Alvimex.Rogue
{
    using UnityEngine;

    /// <summary>
    /// One stage's scenery, named after its BGM. It scrolls with the run and wraps around every
    /// width units.
    /// </summary>
    public class Background : MonoBehaviour
    {
        [SerializeField]
        private float width;

        public RogueManager rogueManager { get; set; }

        void Update()
        {
            if (!rogueManager || !rogueManager.moving || rogueManager.isPaused)
            {
                return;
            }
            transform.AddLocalPositionX(-rogueManager.moveSpeed * Time.deltaTime);
            if (transform.localPosition.x <= -width)
            {
                transform.AddLocalPositionX(width);
            }
        }
    }
}
