/*
 * Declares shared delegate types: a parameterless callback and a handler that receives an item.
 */
using Alvimex.ScriptableObjects;

namespace Alvimex.Common
{
	public delegate void Callback();

	public delegate void ItemEvent(ItemData item);
}
