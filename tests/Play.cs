using System;
using System.IO;
using System.Linq;
using Alvimex.Rogue;
using Alvimex.ScriptableObjects;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test fails too when a script threw on the way.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        public void Dispose()
        {
            Assert.Empty(Host.errors);
        }
    }

    /// <summary>
    /// Drives the game as the example does: its scenes, its commands, the stand-in's frames.
    /// </summary>
    internal static class Play
    {
        private static StringWriter output;

        public static void Title()
        {
            output = new StringWriter();
            Console.SetOut(output);
            UnityEngine.Random.InitState(7);
            Game.Setup();
            SceneManager.LoadScene("Title");
            Host.Run(1f);
        }

        /// <summary>
        /// The Rogue scene after Start and the fade, still paused.
        /// </summary>
        public static RogueManager Rogue()
        {
            Title();
            Assert.True(Commands.Click("Start"));
            Host.Run(2f);
            Said();
            return Find<RogueManager>();
        }

        public static RogueManager Running()
        {
            var rogueManager = Rogue();
            Assert.True(Commands.Click("Play"));
            return rogueManager;
        }

        /// <summary>
        /// What was printed since the last call.
        /// </summary>
        public static string Said()
        {
            var said = output.ToString();
            output.GetStringBuilder().Clear();
            return said;
        }

        public static T Find<T>()
        {
            return (T)(object)UnityEngine.Object.FindObjectOfType(typeof(T));
        }

        public static string Shown(string path)
        {
            var line = Commands.Screen().FirstOrDefault(shown => shown.StartsWith(path + ": "));
            return line == null ? null : line.Substring(path.Length + 2);
        }

        public static void RunUntil(Func<bool> done, float seconds)
        {
            for (int i = 0; i < seconds / Host.Step && !done(); i++) Host.Frame();
            Assert.True(done());
        }

        public static object Get(object target, string name)
        {
            return Game.Field(target.GetType(), name).GetValue(target);
        }

        public static void Set(object target, string name, object value)
        {
            Game.Field(target.GetType(), name).SetValue(target, value);
        }

        /// <summary>
        /// An item of the shipped table, by Id.
        /// </summary>
        public static ItemData Item(string id)
        {
            return ((System.Collections.Generic.List<ItemData>)Get(ItemManager.Inst, "items")).First(item => item.Id == id);
        }

        public static ItemsWindow Give(RogueManager rogueManager, params string[] ids)
        {
            var window = rogueManager.player.itemsWindow;
            foreach (var id in ids) window.AddItem(Item(id));
            return window;
        }

        /// <summary>
        /// The next queued enemy, shown at x on the ground.
        /// </summary>
        public static Enemy Enemy(RogueManager rogueManager, float x)
        {
            var enemy = rogueManager.GetComponentsInChildrenAll<Enemy>().First(e => !e.gameObject.activeSelf);
            enemy.transform.position = new Vector3(x, 14);
            enemy.gameObject.SetActive(true);
            return enemy;
        }

        private static T[] GetComponentsInChildrenAll<T>(this Component root)
        {
            return Enumerable.Range(0, root.transform.childCount).Select(i => root.transform.GetChild(i).GetComponent<T>()).Where(c => c != null).ToArray();
        }
    }
}
