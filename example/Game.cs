/*
 * Builds in code the assets and scenes that the game loads by name. Setup must run first. It
 * resets Host, adds the layers that NameToLayer reads while prefabs are built, and registers
 * sprites and silent clips under Resources paths. It then builds each prefab once and registers
 * three scene builders. Make, Add and Label are the small builders the rest use. Add sets fields
 * by reflection, so private serialized fields are filled as the inspector would fill them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Alvimex.Common;
using Alvimex.Manager;
using Alvimex.Rogue;
using Alvimex.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// What Unity's editor would hold: the layers, the blank placeholder art and silent sounds, the
    /// prefabs, and the builders of the GameManager, Title and Rogue scenes.
    /// </summary>
    public static class Game
    {
        /// <summary>
        /// Each name becomes a one-sample silent clip under "Sounds/NAME". This includes Title and
        /// Stage1, which the scene builders give as bgmName.
        /// </summary>
        public static readonly string[] Sounds =
        {
            "Title", "Stage1", "Stage2", "Stage3", "Button", "Slash", "SlashYoko", "Punch", "Miss", "JumpHit",
            "GetItem", "SelectItem", "DiscardItem", "BrokenItem", "Arrow", "LevelUp", "StatusUp", "MaxUp",
            "Heal", "Jump", "Spell", "SpellMiss", "Fire", "Thunder", "SwordBeam", "Light", "Clear"
        };

        private static readonly string[] Enemies = { "Slime", "Bat", "Goblin", "Wolf", "Skeleton", "Golem" };
        private static readonly string[] ItemTypes = { "Weapon", "Shield", "Arrow", "Potion", "Scroll" };
        /// <summary>
        /// One 1x1 texture, made in Setup, backs every sprite that Blank returns, so Blank is meant
        /// to run after Setup has made it.
        /// </summary>
        private static Texture2D blank;

        public static void Setup()
        {
            Host.Reset();
            // The layers are added before any prefab is built, because Body, Magic, SwordBeam and
            // Arrow read them through LayerMask.NameToLayer.
            foreach (var layer in new[] { "Player", "PlayerAttack", "Enemy", "Item" }) Host.AddLayer(layer);
            blank = new Texture2D(1, 1);
            foreach (var sound in Sounds) Host.Register("Sounds/" + sound, AudioClip.Create(sound, 1, 1, 44100, false));
            foreach (var type in ItemTypes) Host.Register("Sprites/Icons/" + type, Blank(type));
            foreach (var enemy in Enemies)
            {
                // Six sprites, such as Slime_0 to Slime_5, go under one path. Resources.LoadAll on
                // that path returns all six, and Resources.Load returns the first.
                for (int i = 0; i < 6; i++) Host.Register("Sprites/Enemies/" + enemy, Blank(enemy + "_" + i));
            }
            Host.Register("Image/Etc/Cursor", new Texture2D(1, 1) { name = "Cursor" });

            // The plain button prefab is built first, because the Dialog prefab's pButton field
            // points to it.
            var button = Host.MakePrefab(() => MakeButton(null, "Button", "").gameObject).GetComponent<Button>();
            Host.Register("Prefabs/Dialog", Host.MakePrefab(() => Dialog(button)));
            Host.Register("Prefabs/Ticker", Host.MakePrefab(Ticker));
            // In C#, each pass of a foreach has its own loop variable, so each lambda builds an
            // effect with its own name.
            foreach (var name in new[] { "Punch", "Slash", "SlashYoko", "Heal" }) Host.Register("RogueEffects/" + name, Host.MakePrefab(() => Effect(name)));
            // Fire hits for 10 with a 2x1 box offset by (1, 0.5), so its box spans x 0 to 2 and y
            // 0 to 1 from the effect's origin. Thunder's 3x4 box is centred on its origin.
            Host.Register("RogueEffects/Fire", Host.MakePrefab(() => Magic("Fire", 10, new Vector2(2, 1), new Vector2(1, 0.5f))));
            Host.Register("RogueEffects/Thunder", Host.MakePrefab(() => Magic("Thunder", 15, new Vector2(3, 4), new Vector2(0, 0))));
            Host.Register("RogueEffects/Light", Host.MakePrefab(() => Magic("Light", 8, new Vector2(4, 1), new Vector2(2, 0.5f))));
            Host.Register("RogueEffects/SwordBeam", Host.MakePrefab(SwordBeam));

            // These prefabs are not registered under any path. The Rogue scene builder receives
            // them directly.
            var prefabs = new Prefabs
            {
                player = Host.MakePrefab(Player).GetComponent<Player>(),
                enemy = Host.MakePrefab(Enemy).GetComponent<Enemy>(),
                item = Host.MakePrefab(Item).GetComponent<ItemObj>(),
                itemButton = Host.MakePrefab(ItemButton).GetComponent<ItemButton>(),
                damageText = Host.MakePrefab(DamageText).GetComponent<DamageText>(),
                arrow = Host.MakePrefab(Arrow).GetComponent<Arrow>()
            };
            Host.RegisterScene("GameManager", GameManagerScene);
            Host.RegisterScene("Title", TitleScene);
            // The lambda keeps the prefabs object, so every load of Rogue wires the same prefab
            // objects.
            Host.RegisterScene("Rogue", () => RogueScene(prefabs));
        }

        /// <summary>
        /// Holds the component on each prefab's root, which is the type that the Rogue scene's
        /// fields receive.
        /// </summary>
        private class Prefabs
        {
            public Player player;
            public Enemy enemy;
            public ItemObj item;
            public ItemButton itemButton;
            public DamageText damageText;
            public Arrow arrow;
        }

        public static Sprite Blank(string name)
        {
            // A 32x32 rect at 32 pixels a unit makes a sprite one unit square, as
            // SpriteRenderer.bounds reports. The zero pivot is its bottom-left corner.
            var sprite = Sprite.Create(blank, new Rect(0, 0, 32, 32), Vector2.zero, 32);
            sprite.name = name;
            return sprite;
        }

        public static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
        {
            var go = new GameObject(name);
            // Passing false means the world position is not kept. The position set next is
            // therefore local to the parent, or the world position for a root object.
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y);
            return go;
        }

        /// <summary>
        /// Adds a component and sets its fields as the inspector would, by name.
        /// </summary>
        public static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            var component = go.AddComponent<T>();
            // The fields alternate name and value. For example, Add<PlayerAttack>(go, "Atk", 10,
            // "HitRate", 100) sets Atk to 10 and HitRate to 100. An odd count reads past the end
            // of the array and throws.
            for (int i = 0; i < fields.Length; i += 2) Field(typeof(T), (string)fields[i]).SetValue(component, fields[i + 1]);
            return component;
        }

        /// <summary>
        /// A field of the type or of a base, public or not.
        /// </summary>
        public static FieldInfo Field(Type type, string name)
        {
            FieldInfo field = null;
            // The loop climbs base types until some class declares the field. A name that no class
            // declares runs type up to null, and the next GetField call throws
            // NullReferenceException.
            for (; field == null; type = type.BaseType) field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return field;
        }

        public static Text Label(Transform parent, string name, string text)
        {
            // The name becomes the child object's name, which Screen shows in its paths.
            return Add<Text>(Make(name, parent), "text", text);
        }

        public static Button MakeButton(Transform parent, string name, string label)
        {
            var go = Make(name, parent);
            go.AddComponent<Image>();
            Label(go.transform, "Text", label);
            // The child Text named "Text" carries the label that Commands.Click can match. The
            // Button is added last and returned.
            return go.AddComponent<Button>();
        }

        private static GameObject Dialog(Button button)
        {
            var go = Make("Dialog");
            go.AddComponent<CanvasGroup>();
            go.AddComponent<UIFade>();
            var panel = Make("Panel", go.transform);
            Make("Buttons", panel.transform);
            Label(panel.transform, "Title", "");
            Label(panel.transform, "Message", "");
            Add<Dialog>(go, "pButton", button);
            return go;
        }

        private static GameObject Ticker()
        {
            var go = Make("Ticker");
            go.AddComponent<CanvasGroup>();
            go.AddComponent<Ticker>();
            var text = Label(go.transform, "Text", "");
            text.gameObject.AddComponent<NovelMessage>();
            text.rectTransform.sizeDelta = new Vector2(400, 40);
            Make("Image", text.transform).AddComponent<Image>();
            return go;
        }

        // A visual effect: it plays for a while, then its animation's end event destroys it.
        private static GameObject Effect(string name)
        {
            var go = Make(name);
            go.AddComponent<RogueEffect>();
            Add<SpriteRenderer>(go, "sprite", Blank(name));
            Add<Animation>(go, "length", 0.5f, "endEvent", "OnAnimationFinish");
            go.AddComponent<AnimeEndDestroy>();
            return go;
        }

        private static GameObject Magic(string name, int atk, Vector2 size, Vector2 offset)
        {
            var go = Effect(name);
            // The layer is set after Effect builds the object, so magic counts as a player attack.
            // HitRate is in percent, so 100 is a sure hit.
            go.layer = LayerMask.NameToLayer("PlayerAttack");
            Add<PlayerAttack>(go, "Atk", atk, "HitRate", 100);
            Add<BoxCollider2D>(go, "isTrigger", true, "size", size, "offset", offset);
            return go;
        }

        private static GameObject SwordBeam()
        {
            var go = Make("SwordBeam");
            go.layer = LayerMask.NameToLayer("PlayerAttack");
            go.AddComponent<RogueEffect>();
            Add<SpriteRenderer>(go, "sprite", Blank("SwordBeam"));
            Add<PlayerAttack>(go, "HitRate", 100);
            Add<BoxCollider2D>(go, "isTrigger", true, "size", new Vector2(0.5f, 1));
            go.AddComponent<SwordBeam>();
            return go;
        }

        // The player, enemies and items stand on the ground, whose top is at y 14; each has the
        // layer and tag of its name.
        private static GameObject Body(string name)
        {
            // y 14 is the top of the Ground collider that RogueScene builds.
            var go = Make(name, null, 0, 14);
            go.layer = LayerMask.NameToLayer(name);
            go.tag = name;
            return go;
        }

        private static GameObject Player()
        {
            var go = Body("Player");
            // With Unity's default one-unit box, the offset (0.5, 0.5) places the box over the
            // one-unit sprite, which is drawn up and right from the origin.
            Add<BoxCollider2D>(go, "offset", new Vector2(0.5f, 0.5f));
            Add<Rigidbody2D>(go, "mass", 10f);
            Walker(go, new[] { Blank("Player_0"), Blank("Player_1"), Blank("Player_2") });
            var foot = Make("Foot", go.transform);
            // The foot is a 0.8 by 0.6 trigger centred on the player's bottom edge, spanning y
            // -0.3 to 0.3.
            Add<BoxCollider2D>(foot, "isTrigger", true, "size", new Vector2(0.8f, 0.6f), "offset", new Vector2(0.5f, 0));
            foot.AddComponent<PlayerFoot>();
            // The InvokeTimer prefab is built inside the player's builder and reaches Player only
            // through its invokeTimerPrefab field.
            var invokeTimer = Host.MakePrefab(() => Make("InvokeTimer")).AddComponent<InvokeTimer>();
            Add<Player>(go, "invokeTimerPrefab", invokeTimer);
            return go;
        }

        private static void Walker(GameObject go, Sprite[] sprites)
        {
            var sprite = Make("Sprite", go.transform);
            // FirstOrDefault gives null for an empty array, so Enemy starts with no sprite.
            Add<SpriteRenderer>(sprite, "sprite", sprites.FirstOrDefault());
            Add<FrameAnimation>(sprite, "chagneTime", 0.2f, "sprites", sprites);
        }

        private static GameObject Enemy()
        {
            var go = Body("Enemy");
            go.AddComponent<BoxCollider2D>();
            go.AddComponent<Rigidbody2D>();
            Walker(go, new Sprite[0]);
            go.AddComponent<Enemy>();
            return go;
        }

        private static GameObject Item()
        {
            var go = Body("Item");
            Add<BoxCollider2D>(go, "isTrigger", true, "offset", new Vector2(0.5f, 0.5f));
            // A kinematic body is not moved by gravity, so the item stays where it is placed.
            Add<Rigidbody2D>(go, "isKinematic", true);
            var sprite = Add<SpriteRenderer>(Make("Sprite", go.transform));
            // GetIcon sits one unit above the item's origin.
            Add<SpriteRenderer>(Make("GetIcon", go.transform, 0, 1), "sprite", Blank("GetIcon"));
            // sr is the Sprite child's renderer, which starts without a sprite.
            Add<ItemObj>(go, "sr", sprite);
            return go;
        }

        private static GameObject ItemButton()
        {
            var button = MakeButton(null, "ItemButton", "");
            var icon = Make("Icon", button.transform).AddComponent<Image>();
            // uiText is the label child made by MakeButton.
            Add<ItemButton>(button.gameObject, "uiText", button.GetComponentInChildren<Text>(), "icon", icon);
            return button.gameObject;
        }

        private static GameObject DamageText()
        {
            var go = Make("DamageText");
            go.AddComponent<Rigidbody2D>();
            var text = Make("Text", go.transform).AddComponent<TextMesh>();
            var shadow = Make("Shadow", go.transform).AddComponent<TextMesh>();
            Add<DamageText>(go, "textMesh", text, "shadowMesh", shadow);
            return go;
        }

        private static GameObject Arrow()
        {
            // y 14.5 is half a unit above the ground top, the middle of the player's box, which
            // spans y 14 to 15.
            var go = Make("Arrow", null, 0, 14.5f);
            go.layer = LayerMask.NameToLayer("PlayerAttack");
            Add<BoxCollider2D>(go, "isTrigger", true, "size", new Vector2(0.5f, 0.2f));
            Add<PlayerAttack>(go, "HitRate", 90);
            go.AddComponent<Arrow>();
            return go;
        }

        private static void GameManagerScene()
        {
            var go = Make("GameManager");
            go.AddComponent<GameManager>();
            // Of the three scene builders, only this one adds an EventSystem, so clicks from
            // Commands need this scene loaded.
            Make("EventSystem", go.transform).AddComponent<EventSystem>();
            var sound = Make("SoundManager", go.transform);
            for (int i = 0; i < 3; i++) sound.AddComponent<AudioSource>();
            sound.AddComponent<SoundManager>();
            Make("MySceneManager", go.transform).AddComponent<MySceneManager>();
        }

        private static void TitleScene()
        {
            var root = Make("Title");
            root.tag = "SceneRoot";
            var canvas = Make("Canvas", root.transform);
            var credit = Make("Credits", canvas.transform);
            Label(credit.transform, "Text", "CREDIT\nProgram, art and sound by the team\nThank you for playing");
            // Credits starts inactive. FindObjectsOfType skips inactive objects, so Screen lists
            // nothing from Credits until it is shown.
            credit.SetActive(false);
            var title = Add<Title>(root, "bgmName", "Title", "credit", credit);
            // Each of these buttons has the same object name and label, so "click Start" matches
            // it either way.
            MakeButton(canvas.transform, "Start", "Start").onClick.AddListener(title.StartGame);
            MakeButton(canvas.transform, "Credit", "Credit").onClick.AddListener(title.ShowCredit);
        }

        private static void RogueScene(Prefabs prefabs)
        {
            var root = Make("SceneRoot");
            root.tag = "SceneRoot";
            Add<SceneRoot>(root, "bgmName", "Stage1");
            var manager = Make("RogueManager");
            var canvas = Make("Canvas");

            var top = Make("TopInfo", canvas.transform);
            var topInfo = Add<TopInfo>(top, "lvText", Label(top.transform, "Lv", ""), "hpText", Label(top.transform, "Hp", ""), "goalText", Label(top.transform, "Goal", ""));
            var left = Make("LeftInfo", canvas.transform);
            var leftInfo = Add<LeftInfo>(left, "atkText", Label(left.transform, "Atk", ""), "defText", Label(left.transform, "Def", ""), "atkSpeedText", Label(left.transform, "AtkSpeed", ""));
            var window = Make("ItemsWindow", canvas.transform);
            var grid = Make("ItemsGrid", window.transform);
            // ClickItem looks up the grid by the name ItemsGrid. Its children are what that method
            // counts from 1.
            var itemsWindow = Add<ItemsWindow>(window, "itemButtonPrefab", prefabs.itemButton, "itemsGrid", grid.transform, "description", Label(window.transform, "Description", ""));
            var play = MakeButton(canvas.transform, "Play", "");
            var startIcon = Make("StartIcon", play.transform);
            startIcon.AddComponent<Image>();
            var lvUp = Label(canvas.transform, "LvUp", "");
            Add<LvUp>(lvUp.gameObject, "text", lvUp);
            Make("LvBar", canvas.transform).AddComponent<EnergyBar>();

            var stage = Make("StageChanger");
            var backgrounds = new List<Background>();
            for (int i = 1; i <= 3; i++)
            {
                var background = Make("Stage" + i, stage.transform);
                Add<SpriteRenderer>(Make("Sprite", background.transform), "sprite", Blank("Stage" + i));
                // A width of 30 equals Consts.ROWS, so each background wraps after scrolling one
                // board width. Only Stage1 starts active.
                backgrounds.Add(Add<Background>(background, "width", 30f));
                background.SetActive(i == 1);
            }
            var wind = Make("Wind", stage.transform).AddComponent<ParticleSystem>();
            var stageChanger = Add<StageChanger>(stage, "backgrounds", backgrounds, "wind", wind);
            // Centred at (15, 13) and 60 by 2, the ground spans x -15 to 45 and y 12 to 14. It
            // reaches past both board edges, x -1 and x 30.
            Add<BoxCollider2D>(Make("Ground", null, 15, 13), "size", new Vector2(60, 2));

            // RogueManager receives the prefabs and every panel built above. The managers that
            // take no fields are made after it.
            var rogueManager = Add<RogueManager>(manager, "playerPrefab", prefabs.player, "enemyPrefab", prefabs.enemy, "itemPrefab", prefabs.item,
                "stageChanger", stageChanger, "itemsWindow", itemsWindow, "topInfo", topInfo, "leftInfo", leftInfo);
            var playButton = Add<PlayButton>(play.gameObject, "play", Blank("Play"), "pause", Blank("Pause"), "buttonImage", play.GetComponent<Image>(),
                "rogueManager", rogueManager, "startIcon", startIcon);
            play.onClick.AddListener(playButton.OnClick);
            Add<RogueEffectManager>(Make("RogueEffectManager"), "rogueManager", rogueManager, "damageTextPrefab", prefabs.damageText, "arrowPrefab", prefabs.arrow);
            Make("EnemyManager").AddComponent<EnemyManager>();
            Make("ItemManager").AddComponent<ItemManager>();
            Make("StageManager").AddComponent<StageManager>();
        }
    }
}
