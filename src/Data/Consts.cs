namespace Alvimex.Data
{
    /// <summary>
    /// ゲーム全体の定数
    /// </summary>
    public static class Consts
    {
        /// <summary>
        /// Width of the board: objects come in at x ROWS and leave past x -1.
        /// </summary>
        public const int ROWS = 30;
        /// <summary>
        /// プレイヤーのx座標
        /// </summary>
        public const int PLAYER_POS = 5;
        /// <summary>
        /// Scroll speed in units a second; the meter runs at the same speed.
        /// </summary>
        public const float MOVE_SPEED = 10f;

        public const int DEFAULT_HP = 50;
        /// <summary>
        /// In tenths of a second: 10 is one attack a second.
        /// </summary>
        public const int DEFAULT_ATK_SPEED = 10;
        /// <summary>
        /// In percent.
        /// </summary>
        public const int DEFAULT_HIT_RATE = 90;
        public const int MAX_ITEMS = 10;

        public const string LAYER_PLAYER = "Player";
        public const string LAYER_PLAYER_ATTACK = "PlayerAttack";
        public const string LAYER_ENEMY = "Enemy";
        public const string LAYER_ITEM = "Item";

        /// <summary>
        /// Names of the tables under Resources/Assets.
        /// </summary>
        public const string ASSET_ENEMY = "EnemyList";
        public const string ASSET_ITEM = "ItemList";
        public const string ASSET_STAGE = "StageList";

        /// <summary>
        /// ItemData.Type of the equipment; it also names the item's icon.
        /// </summary>
        public const string WEAPON_TYPE = "Weapon";
        public const string SHIELD_TYPE = "Shield";
        public const string ARROW_TYPE = "Arrow";
    }
}
