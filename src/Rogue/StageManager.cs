/*
 * Declares an empty singleton component with no members of its own.
 */
using Alvimex.Manager;

namespace Alvimex.Rogue
{
  internal class StageManager : SingletonMonoBehaviour<StageManager>
  {
  }
}
