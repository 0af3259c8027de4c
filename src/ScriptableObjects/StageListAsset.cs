/*
 * Stage records with inclusive Start and End positions, kept as a ScriptableObject.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Alvimex.ScriptableObjects{
    public class StageListAsset : ScriptableObject{
        public List<StageData> stageData = new List<StageData>();

        /// <summary>
        /// Ranges may overlap: with 0-10 and 5-20, pos 7 may return either id, pos 15 only the
        /// second.
        /// </summary>
        public string GetRandomId(int pos){
            var list = stageData.Where(data => data.Start <= pos && pos <= data.End).ToList();
            return list.PickRandom().Id;
        }
    }

    [System.Serializable]
    public class StageData{
        public string Id;
        public int Start;
        public int End;
    }
}
