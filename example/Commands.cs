/*
 * Runs one typed command against the loaded scene the way a player's mouse would, and reports back
 * in text. Execute picks the action from the first word. Click and ClickItem find a target by its
 * name or its grid position, and hand it to Point. Point delivers a pointer click through the
 * scene's EventSystem and then calls Host.Frame. Screen lists the visible text, so the result of a
 * command can be read back.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The player's hands: one typed command a line.
    /// </summary>
    public static class Commands
    {
        public static void Execute(string line)
        {
            // The split happens at most once, so spaces stay in the argument: "click Start Game"
            // gives the command "click" and the argument "Start Game".
            var words = line.Trim().Split(new[] { ' ' }, 2);
            var arg = words.Length > 1 ? words[1] : "";
            switch (words[0])
            {
                case "click":
                    Click(arg);
                    break;
                case "tap":
                    Input.Press(0);
                    Host.Frame();
                    break;
                case "use":
                    // int.Parse throws FormatException on a non-number, and Execute does not catch
                    // it.
                    ClickItem(int.Parse(arg), PointerEventData.InputButton.Left);
                    break;
                case "discard":
                    ClickItem(int.Parse(arg), PointerEventData.InputButton.Right);
                    break;
                case "wait":
                    Host.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                    break;
                case "screen":
                    foreach (var shown in Screen()) Console.WriteLine(shown);
                    break;
                default:
                    Console.WriteLine("commands: click NAME, tap, use N, discard N, wait S, screen");
                    break;
            }
        }

        /// <summary>
        /// Clicks the active button with that object name or label.
        /// </summary>
        public static bool Click(string name)
        {
            // A button matches by its object name or by the text of its first child Text. Among
            // several matches, the first in FindObjectsOfType's order wins.
            var button = UnityEngine.Object.FindObjectsOfType(typeof(Button)).Cast<Button>()
                .FirstOrDefault(b => b.name == name || b.GetComponentInChildren<Text>() != null && b.GetComponentInChildren<Text>().text == name);
            if (button == null)
            {
                Console.WriteLine("no button " + name);
                return false;
            }
            return Point(button.gameObject, PointerEventData.InputButton.Left);
        }

        /// <summary>
        /// Clicks the n-th item of the items window, from 1.
        /// </summary>
        public static bool ClickItem(int n, PointerEventData.InputButton button)
        {
            var grid = GameObject.Find("ItemsGrid");
            // n counts from 1: 1 is the grid's first child and childCount is its last. Zero,
            // negative or larger numbers print a message and return false, and so does a scene
            // without ItemsGrid.
            if (grid == null || n < 1 || n > grid.transform.childCount)
            {
                Console.WriteLine("no item " + n);
                return false;
            }
            return Point(grid.transform.GetChild(n - 1).gameObject, button);
        }

        // The event system hands the click to the object's handlers, unless it is disabled.
        private static bool Point(GameObject target, PointerEventData.InputButton button)
        {
            var eventSystem = (EventSystem)UnityEngine.Object.FindObjectOfType(typeof(EventSystem));
            // Game puts the EventSystem only in the GameManager scene. Without an active one, no
            // handler is called.
            if (eventSystem == null || !eventSystem.isActiveAndEnabled)
            {
                Console.WriteLine("input is off: the click does nothing");
                return false;
            }
            var data = new PointerEventData(eventSystem) { button = button };
            // The click goes straight to every IPointerClickHandler on the target, with no
            // raycast, so objects covering it do not block it. The left or right button in data is
            // how "use" and "discard" differ.
            foreach (var handler in target.GetComponents<IPointerClickHandler>()) handler.OnPointerClick(data);
            Host.Frame();
            return true;
        }

        /// <summary>
        /// Every shown Text and TextMesh, with its object's path.
        /// </summary>
        public static string[] Screen()
        {
            var texts = UnityEngine.Object.FindObjectsOfType(typeof(Text)).Cast<Text>()
                .Where(t => t.enabled && t.color.a > 0).Select(t => Shown(t, t.text));
            var meshes = UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)).Cast<TextMesh>().Select(t => Shown(t, t.text));
            return texts.Concat(meshes).Where(shown => shown != null).ToArray();
        }

        private static string Shown(Component component, string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            var path = component.name;
            // This walks up to the root, putting each parent's name in front. For example, the
            // title's credit label becomes "Title/Canvas/Credits/Text: CREDIT / Program, art and
            // sound by the team / Thank you for playing".
            for (var parent = component.transform.parent; parent != null; parent = parent.parent) path = parent.name + "/" + path;
            return path + ": " + text.Replace("\n", " / ");
        }
    }
}
