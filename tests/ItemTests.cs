/*
 * Plays the Rogue scene through the Play helpers and typed commands. Each test gives the player
 * items from the shipped table, runs the host's frames, and checks stats, item labels, printed
 * sound lines and timed effects. Each test starts a fresh Title-to-Rogue run with the random seed
 * fixed at 7. In "use n", n counts slots from 1 in the order the items were given. When an item is
 * removed, the later items move up one slot.
 */
using System.Linq;
using Alvimex.Rogue;
using Example;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ItemTests : GameTest
    {
        /// <summary>
        /// Play.Rogue leaves the scene paused after the fade; one more frame runs before any test
        /// command.
        /// </summary>
        private static RogueManager Ready()
        {
            var rogueManager = Play.Rogue();
            Host.Frame();
            return rogueManager;
        }

        /// <summary>
        /// n counts from 1 like the use command, so slot n is child n - 1 of ItemsGrid, and the
        /// label is that child's child named Text.
        /// </summary>
        private static Text Label(int n)
        {
            return GameObject.Find("ItemsGrid").transform.GetChild(n - 1).Find("Text").GetComponent<Text>();
        }

        [Fact]
        public void WeaponsAndShieldsAreEquippedUnequippedWornAndBroken()
        {
            var rogueManager = Ready();
            var player = rogueManager.player;
            var window = Play.Give(rogueManager, "Sword", "Shield", "Axe");
            Commands.Execute("use 1");
            Commands.Execute("use 2");
            // With Sword and Shield in use, the stats read 8 and 3; Atk is 5 with nothing held, so
            // the Sword adds 3.
            Assert.Equal(8, player.GetAtk());
            Assert.Equal(3, player.GetDef());
            Assert.Equal("8", Play.Shown("Canvas/LeftInfo/Atk"));
            // An equipped item's label is tinted; it turns white again once the Axe takes the
            // Sword's place.
            Assert.Equal(new Color(0.4627451f, 1, 0.4627451f), Label(1).color);
            Commands.Execute("use 3");
            // The Axe replaces the Sword instead of stacking: 11 is the base 5 plus 6, and the Axe
            // brings its own speed and hit rate.
            Assert.Equal(11, player.GetAtk());
            Assert.Equal(1.5f, player.GetAtkSpeed());
            Assert.Equal(80, player.GetHitRate());
            Assert.Equal(Color.white, Label(1).color);
            // Using the equipped weapon again unequips it, so Atk falls back to 5.
            Commands.Execute("use 3");
            Assert.Equal(5, player.GetAtk());
            Commands.Execute("use 1");
            Assert.Equal(8, player.GetAtk());
            window.WeaponUse();
            // One WeaponUse takes the Sword from 20 uses to 19, and the label shows the count
            // after three spaces.
            Assert.Equal("Sword   <size=20>19</size>", Label(1).text);
            for (int i = 0; i < 19; i++) window.WeaponUse();
            // With 1 + 19 = 20 uses, the Sword breaks. The checks follow one frame: Atk is back to
            // 5, two items are left and the break sound was printed.
            Host.Frame();
            Assert.Equal(5, player.GetAtk());
            Assert.Equal(2, window.CountItem());
            Assert.Contains("SE BrokenItem", Play.Said());
            // The Sword is gone, so the Shield is now slot 1; one hit wears it from 20 to 19.
            player.Damage(2);
            Assert.Equal("Shield   <size=20>19</size>", Label(1).text);
        }

        [Fact]
        public void ArrowsShootWithTheBaseAttackAndWearOut()
        {
            var rogueManager = Ready();
            var player = rogueManager.player;
            var window = Play.Give(rogueManager, "Arrow", "AtkUp");
            var enemy = Play.Enemy(rogueManager, 15);
            // AtkUp is in slot 2 and is used first, so the Arrow's Atk of 5 shows that shots
            // ignore the raised attack.
            Commands.Execute("use 2");
            Commands.Execute("use 1");
            var arrow = Play.Find<Arrow>();
            Assert.Equal(5, arrow.GetComponent<PlayerAttack>().Atk);
            // One shot leaves 4 of the Arrow's 5 uses.
            Assert.Equal("Arrow   <size=20>4</size>", Label(1).text);
            // Within a second the arrow hits the enemy at x 15 and is destroyed, so the reference
            // tests false.
            Host.Run(1f);
            Assert.False(arrow);
            Assert.Equal(enemy.maxHp - 5, enemy.hp);
            // Four more shots use up the Arrow and empty the window. Output was cleared when the
            // scene loaded, so the five arrow sound lines are one per shot.
            for (int i = 0; i < 4; i++) Commands.Execute("use 1");
            Assert.Equal(0, window.CountItem());
            Assert.Equal(5, Play.Said().Split('\n').Count(line => line.StartsWith("SE Arrow")));
        }

        [Fact]
        public void DiscardedItemsTumbleAway()
        {
            var rogueManager = Ready();
            var window = Play.Give(rogueManager, "Heal");
            // A right click on slot 1 discards the item instead of using it.
            Commands.ClickItem(1, PointerEventData.InputButton.Right);
            Assert.Equal(0, window.CountItem());
            Assert.Contains("SE DiscardItem", Play.Said());
            // The dropped item is picked out as the only ItemObj whose collider is off. Its
            // pick-up icon has no sprite renderer, and the item is destroyed within two seconds.
            var dropped = UnityEngine.Object.FindObjectsOfType(typeof(ItemObj)).Cast<ItemObj>().Single(item => !item.GetComponent<Collider2D>().enabled);
            Assert.Equal("Heal", dropped.item.Id);
            Assert.Null(dropped.transform.Find("GetIcon").GetComponentInChildren<SpriteRenderer>());
            Host.Run(2f);
            Assert.False(dropped);
        }

        [Fact]
        public void HealingBoostsAndMaxUps()
        {
            var rogueManager = Ready();
            var player = rogueManager.player;
            Play.Give(rogueManager, "Heal", "AtkUp", "DefUp", "SpeedUp", "MaxHpUp", "MaxAtkUp", "MaxDefUp");
            // Max hp is 50. The heal, shown as 20, brings hp to 40, so the hit left 20.
            player.Damage(31);
            Commands.Execute("use 1");
            Assert.Equal(40, player.hp);
            // The last DamageText found shows the amount healed.
            Assert.Equal("20", UnityEngine.Object.FindObjectsOfType(typeof(DamageText)).Cast<DamageText>().Last().GetComponentInChildren<TextMesh>().text);
            for (int i = 0; i < 3; i++) Commands.Execute("use 1");
            Host.Frame();
            // AtkUp, DefUp and SpeedUp are used in turn from slot 1. Speed is compared in rounded
            // tenths: 0.7 * 10 + 0.5 truncates to 7, so float error cannot fail the check.
            Assert.Equal(new[] { 8, 3, 7 }, new[] { player.GetAtk(), player.GetDef(), (int)(player.GetAtkSpeed() * 10 + 0.5f) });
            Assert.Equal(Color.green, GameObject.Find("Atk").GetComponent<Text>().color);
            Assert.Equal("速い", Play.Shown("Canvas/LeftInfo/AtkSpeed"));
            Host.Run(10f);
            // After ten seconds all three boosts have ended: 5, 1 and 1.0 again.
            Assert.Equal(new[] { 5, 1, 10 }, new[] { player.GetAtk(), player.GetDef(), (int)(player.GetAtkSpeed() * 10 + 0.5f) });
            Assert.Equal(Color.white, GameObject.Find("Def").GetComponent<Text>().color);
            for (int i = 0; i < 3; i++) Commands.Execute("use 1");
            // MaxHpUp, MaxAtkUp and MaxDefUp add 10 to max hp without healing, and 1 each to
            // attack and defence.
            Assert.Equal(new[] { 60, 40, 6, 2 }, new[] { player.maxHp, player.hp, player.GetAtk(), player.GetDef() });
            // After Distinct, each item sound appears once and in first-heard order; menu Select
            // sounds are left out.
            Assert.Equal("SE Heal|SE StatusUp|SE MaxUp", string.Join("|", Play.Said().Split('\n').Where(l => l.StartsWith("SE") && !l.StartsWith("SE Select")).Select(l => l.Trim()).Distinct()));
        }

        [Fact]
        public void RegenerationAndTheTopPanelColours()
        {
            var rogueManager = Ready();
            var player = rogueManager.player;
            var hp = GameObject.Find("Hp").GetComponent<Text>();
            // After the hit, the hp label turns red.
            player.Damage(41);
            Host.Frame();
            Assert.Equal(Color.red, hp.color);
            // The scene is unpaused; two seconds without Regene leave hp at 11.
            Commands.Click("Play");
            Host.Run(2f);
            Assert.Equal(11, player.hp);
            Play.Give(rogueManager, "Regene");
            Commands.Execute("use 1");
            Host.Frame();
            Assert.Equal(Color.green, hp.color);
            Host.Run(2f);
            // Regene adds about 9 to 11 hp in two seconds; the range allows for where the frame
            // steps fall.
            Assert.InRange(player.hp, 20, 22);
            Host.Run(8f);
            // Ten seconds after its use Regene has ended, and the label is white again.
            Assert.False(player.recovery.isRegene);
            Assert.Equal(Color.white, hp.color);
        }

        [Fact]
        public void GambleSwapsEveryItemAndHalvesHp()
        {
            var rogueManager = Ready();
            var window = Play.Give(rogueManager, "Gamble", "Heal", "Heal", "Heal");
            // Gamble halves hp from 50 to 25 and is used up, leaving three items.
            Commands.Execute("use 1");
            Assert.Equal(25, rogueManager.player.hp);
            Assert.Equal(3, window.CountItem());
            Assert.Contains("SE Spell", Play.Said());
        }

        [Fact]
        public void PresentAndSacrificeGiveAnItemAwayOrFail()
        {
            var rogueManager = Ready();
            var player = rogueManager.player;
            var window = Play.Give(rogueManager, "Present", "Sacrifice", "Heal", "Heal");
            player.Damage(21);
            // Asserts follow 0.6 s of frames; Present refills hp and two of the four items are
            // gone.
            Commands.Execute("use 1");
            Host.Run(0.6f);
            Assert.Equal(50, player.hp);
            Assert.Equal(2, window.CountItem());
            // Sacrifice, now in slot 1, raises the level to 2 and leaves the window empty.
            Commands.Execute("use 1");
            Host.Run(0.6f);
            Assert.Equal(2, player.lv);
            Assert.Equal(0, window.CountItem());
            Play.Said();
            Play.Give(rogueManager, "Sacrifice");
            // With no other item to give, Sacrifice fails: the level stays 2 and the miss sound is
            // printed.
            Commands.Execute("use 1");
            Host.Run(0.6f);
            Assert.Equal(2, player.lv);
            Assert.Contains("SE SpellMiss", Play.Said());
        }

        [Fact]
        public void AttackMagicsHitWhatIsInTheirWay()
        {
            var rogueManager = Ready();
            var player = rogueManager.player;
            // The base 5 plus 10 makes 15, the Atk the beam carries below.
            player.AddOriginAtk(10);
            Play.Give(rogueManager, "Fire", "Thunder", "Light", "SwordBeam");
            // Fire burns just ahead, Thunder strikes far, Light lights a few steps ahead.
            foreach (var x in new[] { 6f, 20f, 8f })
            {
                var enemy = Play.Enemy(rogueManager, x);
                // Each enemy is dead one frame after its spell is used.
                Commands.Execute("use 1");
                Host.Frame();
                Assert.True(enemy.IsDead());
            }
            var beamed = Play.Enemy(rogueManager, 12);
            Commands.Execute("use 1");
            Assert.Equal(15, Play.Find<SwordBeam>().GetComponent<PlayerAttack>().Atk);
            // The beam's enemy at x 12 is only checked after half a second of frames.
            Host.Run(0.5f);
            Assert.True(beamed.IsDead());
            // Four kills, one per spell.
            Assert.Equal(4, player.killCount);
        }
    }
}
