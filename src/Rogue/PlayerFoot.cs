/*
 * Lets the player stomp enemies: when a living player is above height 14 and this foot trigger
 * touches an enemy-layer collider, the enemy dies, a sound plays and the player bounces.
 */
using Alvimex.Data;
using Alvimex.Manager;
using UnityEngine;

namespace Alvimex.Rogue
{
  public class PlayerFoot : MonoBehaviour
  {
    private Player player;

    private void Start()
    {
      player = GetComponentInParent<Player>();
    }

    private void Update()
    {
    }

    public void OnTriggerEnter2D( Collider2D collision )
    {
      if (player.IsDead())
      {
        return;
      }


      if (player.transform.position.y > 14 && collision.gameObject.layer == LayerMask.NameToLayer(Consts.LAYER_ENEMY))
      {
        SoundManager.Inst.PlaySE( "JumpHit" );

        var enemy = collision.gameObject.GetComponent<Enemy>();
        enemy.Dead();
        var rigidBody = player.GetComponent<Rigidbody2D>();
        // The whole velocity is replaced rather than a force being added, so the bounce is the
        // same whatever the fall speed, and horizontal motion is cleared.
        rigidBody.velocity = new Vector2(0.0f, 5f);
      }
    }
  }
}
