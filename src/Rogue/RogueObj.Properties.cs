/*
 * Gives run objects their manager, an auto-move flag, and a position that is read as truncated
 * world x but written as local x.
 */
using UnityEngine;

namespace Alvimex.Rogue
{
  public abstract partial class RogueObj : MonoBehaviour
  {
    public RogueManager rogueManager { get; set; }
    public bool isAutoMove { get; protected set; }
    public int position
    {
      get
      {
        return (int)transform.position.x;
      }
      set
      {
        transform.SetLocalPositionX(value);
      }
    }
  }
}
