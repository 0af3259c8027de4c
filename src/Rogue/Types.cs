/*
 * Groups five combat stat values and a delegate that returns a transformed copy of them, paired
 * with a priority number.
 */
namespace Alvimex.Rogue
{
	public struct Params 
	{
		public int atk;
		public int def;
		public int atkSpeed;
		public int hitRate;
		public int avoidRate;
	}

	public delegate Params Hook(Params param);
	public struct HookInfo
	{
		public Hook hook;
		public int priority;
	}
}
