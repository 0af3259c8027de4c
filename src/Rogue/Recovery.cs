/*
 * Adds one HP per interval of frame time: each Moved call adds Time.deltaTime, and once the total
 * reaches 2 seconds, or 0.2 with isRegene, hp goes up and the timer resets to zero.
 */
using UnityEngine;

namespace Alvimex.Rogue
{
  public class Recovery
  {
    private readonly float RECOVER_TIME = 2.0f;
    private float incRecoverTime;

    private Player player;
    public Recovery( Player player )
    {
      this.player = player;
      isRegene = false;
    }

    private float recoverTime
    {
      get
      {
        return isRegene ? 0.2f : RECOVER_TIME;
      }
    }
    public bool isRegene { get; set; }

    public void Moved()
    {
      incRecoverTime += Time.deltaTime;
      if (incRecoverTime >= recoverTime)
      {
        incRecoverTime = 0;
        player.hp++;
      }
    }
  }
}
