/*
 * Drives whole runs of the game through the test helpers: Play starts scenes and reads shown text
 * and the sound log, Host advances simulated time, and Commands clicks buttons by name or types
 * input. Tests read and overwrite private fields of RogueManager and Player by name through
 * Play.Get and Play.Set, which lets them skip ahead to a stage change or the goal. A call to
 * Play.Said whose result is unused drops what was logged so far, so a later Said holds only the
 * sounds that followed.
 */
using System.Linq;
using Alvimex.Data;
using Alvimex.Manager;
using Alvimex.Rogue;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class RunTests : GameTest
    {
        [Fact]
        public void StartLoadsTheManagersThenReopensTitleWithItsMusic()
        {
            Play.Title();
            // Starting from Title must still create both persistent managers before anything else
            // runs.
            Assert.NotNull(Play.Find<GameManager>());
            Assert.NotNull(Play.Find<SoundManager>());
            Assert.Equal("Title", MySceneManager.Inst.current.name);
            // Carriage returns are stripped so the expected newline-separated log matches whatever
            // line endings the log writes.
            Assert.Equal("BGM Title\n", Play.Said().Replace("\r", ""));
        }

        [Fact]
        public void TitleShowsCreditsAndStartsTheRunThroughTheFade()
        {
            Play.Title();
            Play.Said();
            Commands.Click("Credit");
            Assert.StartsWith("CREDIT", Play.Shown("Title/Canvas/Credits/Text"));
            // Credits close on any tap, and Shown returns null once the text object is gone.
            Commands.Execute("tap");
            Assert.Null(Play.Shown("Title/Canvas/Credits/Text"));
            Commands.Click("Start");
            // The first Start click begins the fade and turns input off, so a second click is
            // refused; the log on the next lines records that refusal.
            Assert.False(Commands.Click("Start"));
            // Two seconds cover the slash sounds, the fade and the load of the stage scene.
            Host.Run(2f);
            Assert.Equal("SE Slash\nSE SlashYoko\ninput is off: the click does nothing\nBGM Stage1\n", Play.Said().Replace("\r", ""));
            // The new run starts at level 1 with 50 of 50 HP, the goal 3000 away, attack 5,
            // defence 1 and normal attack speed.
            Assert.Equal("1", Play.Shown("Canvas/TopInfo/Lv"));
            Assert.Equal("50/50", Play.Shown("Canvas/TopInfo/Hp"));
            Assert.Equal("3000km", Play.Shown("Canvas/TopInfo/Goal"));
            Assert.Equal("5", Play.Shown("Canvas/LeftInfo/Atk"));
            Assert.Equal("1", Play.Shown("Canvas/LeftInfo/Def"));
            Assert.Equal("普通", Play.Shown("Canvas/LeftInfo/AtkSpeed"));
        }

        [Fact]
        public void TheRunMovesOnlyWhileNotPaused()
        {
            // Play.Rogue opens the run paused, so a second of time leaves the goal label at
            // 3000km.
            var rogueManager = Play.Rogue();
            Host.Run(1f);
            Assert.Equal("3000km", Play.Shown("Canvas/TopInfo/Goal"));
            Commands.Click("Play");
            Host.Run(1f);
            // One unpaused second moves the goal label from 3000km to 2990km.
            Assert.Equal("2990km", Play.Shown("Canvas/TopInfo/Goal"));
            // The same button toggles back to paused, after which five seconds change nothing.
            Commands.Click("Play");
            var goal = Play.Shown("Canvas/TopInfo/Goal");
            Host.Run(5f);
            Assert.Equal(goal, Play.Shown("Canvas/TopInfo/Goal"));
            Assert.True(rogueManager.isPaused);
        }

        [Fact]
        public void EachHundredMetresQueuesItemsAndEnemiesAndReleasesThemAsTheMeterPasses()
        {
            // Play.Running gives a run that is already moving.
            var rogueManager = Play.Running();
            var timings = (System.Collections.Generic.List<RogueObjTiming>)Play.Get(rogueManager, "timings");
            // The first hundred metres queue eight objects, three of them items, so five are
            // enemies, each with 5 or 8 max HP.
            Assert.Equal(8, timings.Count);
            Assert.Equal(3, timings.Count(t => t.obj is ItemObj));
            Assert.All(timings.Where(t => t.obj is Enemy), t => Assert.Contains(((Enemy)t.obj).maxHp, new[] { 5, 8 }));
            foreach (var type in new[] { "item", "enemy" })
            {
                var meters = timings.Where(t => t.type == type).Select(t => t.meter).ToArray();
                // Within each type the queued meters must be at least five apart, taken in list
                // order.
                for (int i = 1; i < meters.Length; i++) Assert.True(meters[i] - meters[i - 1] >= 5);
            }
            var first = timings[0];
            // Queued objects wait inactive until the run reaches their meter, then appear at
            // position Consts.ROWS.
            Assert.False(first.obj.gameObject.activeSelf);
            Play.RunUntil(() => first.obj.gameObject.activeSelf, 11f);
            Assert.Equal(Consts.ROWS, first.obj.position);
            Play.RunUntil(() => (float)Play.Get(rogueManager, "meter") > 101, 60f);
            // One more frame after passing 101 lets the next batch be queued, and every entry left
            // must belong to meter 100 or later, so the first batch has been released and removed.
            Host.Frame();
            Assert.True(timings.Count >= 8);
            Assert.All(timings, t => Assert.True(t.meter >= 100));
        }

        [Fact]
        public void ContactStopsTheRunAndBlowsAreExchangedUntilTheEnemyFallsThenTheNextOneFights()
        {
            var rogueManager = Play.Running();
            var player = rogueManager.player;
            // The hook zeroes the player's hit rate, so the player misses every blow while the
            // enemy keeps hitting.
            var blind = new HookInfo { hook = p => { p.hitRate = 0; return p; } };
            player.AddHook(blind);
            Host.Frame();
            // Play.Enemy places an enemy at the given x, here one just ahead of the other.
            var enemy = Play.Enemy(rogueManager, 8);
            var next = Play.Enemy(rogueManager, 9);
            Play.RunUntil(() => !rogueManager.moving, 1f);
            Assert.Same(enemy, Play.Get(player, "battleChara"));
            Play.RunUntil(() => player.hp < player.maxHp, 5f);
            Assert.Contains("SE Punch", Play.Said());
            // Only the enemy landed blows, so the player is hurt and the enemy is still at full
            // HP.
            Assert.Equal(enemy.maxHp, enemy.hp);
            player.RemoveHook(blind);
            Play.RunUntil(() => enemy.IsDead(), 3f);
            Assert.Equal(1, player.killCount);
            // The level bar counts kills, so one kill shows as 1.
            Assert.Equal(1, GameObject.Find("LvBar").GetComponent<EnergyBar>().valueCurrent);
            // The second enemy has not engaged yet; the run moves again and carries the player
            // into it.
            Assert.Null(Play.Get(next, "battleChara"));
            Play.RunUntil(() => rogueManager.moving, 1f);
            Play.RunUntil(() => (Enemy)Play.Get(player, "battleChara") == next, 1f);
            Host.Run(1f);
            // The beaten enemy drops below y 14, the height the player stands at.
            Assert.True(enemy.transform.position.y < 14);
        }

        [Fact]
        public void EveryFifthKillLevelsUp()
        {
            var rogueManager = Play.Running();
            var player = rogueManager.player;
            var bar = GameObject.Find("LvBar").GetComponent<EnergyBar>();
            // Four kills fill the bar to 4 without a level-up.
            Play.RunUntil(() => player.killCount == 4, 60f);
            Assert.Equal(4, bar.valueCurrent);
            Assert.Equal(1, player.lv);
            Play.RunUntil(() => player.killCount == 5, 30f);
            Assert.Equal(5, bar.valueCurrent);
            // The fifth kill raises the level to 2, adds 3 to 7 max HP to the starting 50, and
            // lifts base attack from 5 to 6.
            Assert.Equal(2, player.lv);
            Assert.InRange(player.maxHp, 53, 57);
            Assert.Equal(6, player.GetOriginAtk());
            Assert.Contains("SE LevelUp", Play.Said());
            Host.Run(0.3f);
            // The banner appears after 0.3 s, the bar empties to 0 by 0.6 s, and the banner is
            // gone by 2.1 s.
            Assert.Equal("LEVEL UP!!", Play.Shown("Canvas/LvUp"));
            Host.Run(0.3f);
            Assert.Equal(0, bar.valueCurrent);
            Host.Run(1.5f);
            Assert.Null(Play.Shown("Canvas/LvUp"));
        }

        [Fact]
        public void JumpingOntoAnEnemyKillsIt()
        {
            var rogueManager = Play.Running();
            var player = rogueManager.player;
            Host.Frame();
            // Play.Give puts a Jump item in the item window, and "use 1" uses the first slot.
            Play.Give(rogueManager, "Jump");
            Commands.Execute("use 1");
            Play.RunUntil(() => player.transform.position.y > 16, 1f);
            // Pausing once the player is above y 16 stops the run, so the enemy placed under the
            // player stays there until the landing kills it.
            rogueManager.Pause();
            var enemy = Play.Enemy(rogueManager, player.transform.position.x);
            Play.RunUntil(() => enemy.IsDead(), 2f);
            Assert.Contains("SE Jump\n", Play.Said().Replace("\r", ""));
            Assert.Equal(1, player.killCount);
            Play.RunUntil(() => player.transform.position.y == 14, 3f);
            // Landing on the enemy does the player no damage.
            Assert.Equal(player.maxHp, player.hp);
        }

        [Fact]
        public void ItemsMetArePickedUpUntilTheWindowIsFull()
        {
            var rogueManager = Play.Running();
            Host.Frame();
            // The window is filled to one short of Consts.MAX_ITEMS with Heal items, so one more
            // pickup fills it.
            var window = Play.Give(rogueManager, Enumerable.Repeat("Heal", Consts.MAX_ITEMS - 1).ToArray());
            Play.Said();
            Play.RunUntil(() => window.CountItem() == Consts.MAX_ITEMS, 20f);
            Assert.Contains("SE GetItem", Play.Said());
            var next = ((System.Collections.Generic.List<RogueObjTiming>)Play.Get(rogueManager, "timings")).First(t => t.obj is ItemObj).obj;
            Play.RunUntil(() => next && next.gameObject.activeSelf, 20f);
            // Unity's overloaded bool makes !next true once the item object is destroyed, which
            // here means it passed without being picked up.
            Play.RunUntil(() => !next, 20f);
            Assert.Equal(Consts.MAX_ITEMS, window.CountItem());
            Assert.DoesNotContain("SE GetItem", Play.Said());
        }

        [Fact]
        public void StageChangesEveryThousandMetres()
        {
            var rogueManager = Play.Running();
            // Setting meter to 999 makes the next second cross 1000 and start the stage change.
            Play.Set(rogueManager, "meter", 999f);
            Host.Run(1f);
            // Wind plays during the change and stops once Stage2 has replaced Stage1.
            Assert.True(GameObject.Find("Wind").GetComponent<ParticleSystem>().isPlaying);
            Host.Run(4f);
            Assert.Contains("BGM Stage2", Play.Said());
            Assert.Null(GameObject.Find("Stage1"));
            Assert.NotNull(GameObject.Find("Stage2"));
            Assert.False(GameObject.Find("Wind").GetComponent<ParticleSystem>().isPlaying);
        }

        [Fact]
        public void ReachingTheGoalEndsTheRunAndReturnsToTitle()
        {
            var rogueManager = Play.Running();
            // Pushing the next stage change out to 9999 stops the crossing of 3000 from also
            // starting a stage change.
            Play.Set(rogueManager, "nextChangeStage", 9999f);
            Play.Set(rogueManager, "meter", 2999f);
            Host.Run(1f);
            Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
            Assert.Equal("0km", Play.Shown("Canvas/TopInfo/Goal"));
            Host.Run(10f);
            // Only the clear sound and the music lines are kept, because other sounds can be
            // logged between them.
            Assert.Equal("SE Clear\nBGM Title\n", string.Join("\n", Play.Said().Replace("\r", "").Split('\n').Where(l => l.StartsWith("SE Clear") || l.StartsWith("BGM"))) + "\n");
            Assert.NotNull(Play.Find<Title>());
        }

        [Fact]
        public void DeathAsksToContinue()
        {
            var rogueManager = Play.Running();
            // 99 damage is more than the 50 starting HP, so the player dies and the Play button is
            // refused.
            rogueManager.player.Damage(99);
            Assert.False(Commands.Click("Play"));
            Host.Run(2f);
            Assert.Equal("Game Over", Play.Shown("Dialog(Clone)/Panel/Title"));
            Commands.Click("Yes");
            Host.Run(2f);
            // Yes replaces the RogueManager with a new one whose player is back to 50/50 HP.
            Assert.NotSame(rogueManager, Play.Find<RogueManager>());
            Assert.Equal("50/50", Play.Shown("Canvas/TopInfo/Hp"));
            Play.Find<RogueManager>().player.Damage(99);
            Host.Run(2f);
            // No, after a second death, goes back to the Title scene.
            Commands.Click("No");
            Host.Run(2f);
            Assert.NotNull(Play.Find<Title>());
        }
    }
}
