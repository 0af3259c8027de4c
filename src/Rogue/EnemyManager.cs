/*
 * Loads the enemy list from a resource asset at Awake and prepares, for each enemy id, a
 * three-frame sprite array cut from that id's sprite sheet. Enemy.Init later asks for those frames
 * by id, and callers can pick enemy data at random or by id.
 */
namespace Alvimex.Rogue
{
    using Alvimex.Common;
    using Alvimex.Data;
    using Alvimex.ScriptableObjects;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    internal class EnemyManager : SingletonMonoBehaviour<EnemyManager>
    {
        private List<EnemyData> enemies;
        private Dictionary<string, Sprite[]> sprites = new Dictionary<string, Sprite[]>();

        private void Awake()
        {
            EnemyListAsset asset = Resources.Load("Assets/" + Consts.ASSET_ENEMY, typeof(EnemyListAsset)) as EnemyListAsset;
            // Instantiating the asset gives a copy, so changes to the list itself do not reach the
            // loaded asset.
            EnemyListAsset assetInstance = Instantiate(asset);
            this.enemies = assetInstance.enemies;

            // 敵の画像ロード
            foreach (var enemy in enemies)
            {
                Sprite[] sheet = Resources.LoadAll<Sprite>("Sprites/Enemies/" + enemy.Id);
                sprites[enemy.Id] = new Sprite[3];
                for (int i = 0; i < 3; i++)
                {
                    // Takes sheet entries 3, 4 and 5, so each sheet needs at least six sprites or
                    // this throws; a repeated id overwrites the earlier frames.
                    sprites[enemy.Id][i] = sheet[3 + i];
                }
            }
        }

        /// <summary>
        /// ランダムに敵を取得
        /// </summary>
        /// <returns>ランダムに決定した敵のデータ</returns>
        public EnemyData RandomGet()
        {
            return enemies.PickRandom();
        }

        /// <summary>
        /// IDをもとに敵を取得
        /// </summary>
        /// <param name="id">取得したい敵のID</param>
        /// <returns>指定したIDの敵データ</returns>
        public EnemyData GetById(string id)
        {
            // First throws when no enemy has the id; when ids repeat, the earliest entry wins.
            return enemies.First(data => data.Id == id);
        }

        /// <summary>
        /// 敵の画像を取得
        /// </summary>
        /// <param name="id">敵の画像を取得</param>
        /// <returns>敵の画像</returns>
        public Sprite[] GetSprites(string id)
        {
            // An id that was not in the loaded list throws KeyNotFoundException.
            return sprites[id];
        }
    }
}
