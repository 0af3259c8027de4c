/*
 * A ScriptableObject list of enemy stat records; EnemyData is Serializable so each entry can be
 * edited inside the list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Alvimex.ScriptableObjects
{
	public class EnemyListAsset : ScriptableObject
	{
		public List<EnemyData> enemies = new List<EnemyData>();
	}

    [System.Serializable]
	public class EnemyData
    {
        public string Id;
        public int Hp;
        public int Atk;
        public int Def;
        public int AtkSpeed;
        public float Speed;
        public float AnimationSpeed;
    }
}
