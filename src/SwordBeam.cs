using Alvimex.Manager;
using UnityEngine;

public class SwordBeam : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// 当たったら効果音を鳴らす
    /// </summary>
    /// <param name="collision"></param>
    public void OnTriggerEnter2D(Collider2D collision)
    {
        SoundManager.Inst.PlaySE("Slash");
    }
    // Update is called once per frame
    void Update()
    {
        // Moves 60 units per second in local space, independent of the scroll speed.
        transform.AddLocalPositionX(Time.deltaTime * 60);
        // Destroyed one unit past the board's right edge.
        if (transform.position.x > Alvimex.Data.Consts.ROWS+1)
        {
            Destroy(this.gameObject);
        }
    }
}
