/*
 * A ScriptableObject holding a serializable list of item records, each with an id, display text, a
 * Type string and four integer parameters.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Alvimex.ScriptableObjects
{
	public class ItemListAsset : ScriptableObject
	{
		public List<ItemData> items = new List<ItemData>();
	}

	[System.Serializable]
	public class ItemData
	{
		public string Id;
		public string Name;
		public string Description;
        public string Type;
		public int Param1;   // 効果量
		public int Param2;
		public int Param3;
		public int Param4;
	}
}
