namespace Alvimex.Rogue
{
    using Alvimex.Data;
    using UnityEngine;

    /// <summary>
    /// 矢: flies right and is destroyed past the board's right edge.
    /// </summary>
    public class Arrow : MonoBehaviour
    {
        void Update()
        {
            transform.AddLocalPositionX(Time.deltaTime * 30);
            if (transform.position.x > Consts.ROWS + 1)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
