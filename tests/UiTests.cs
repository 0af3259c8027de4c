/*
 * Builds single UI components on bare objects under the Title scene, drives their handlers
 * directly or through Commands.Click, and checks the result after simulated time. Game.Make
 * creates named objects, Game.Add fills serialized fields by name, and Play.Said reads the sound
 * log the same way as in the run tests.
 */
using Alvimex.Common;
using Alvimex.Manager;
using Alvimex.UI;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The UI parts that no scene uses, built as their callers would.
    /// </summary>
    public class UiTests : GameTest
    {
        [Fact]
        public void DialogOkCallsBackAndCloses()
        {
            Play.Title();
            int chosen = -1;
            // The OK dialog reports its only button as choice 0, and the callback runs at the
            // click, before the close animation.
            Dialog.CreateOk("Note", "Saved", n => chosen = n);
            Host.Run(0.3f);
            Assert.Equal("Saved", Play.Shown("Dialog(Clone)/Panel/Message"));
            Commands.Click("OK");
            Assert.Equal(0, chosen);
            Host.Run(0.3f);
            Assert.Null(GameObject.Find("Dialog(Clone)"));
        }

        [Fact]
        public void TickerTypesItsMessageThenFadesAway()
        {
            Play.Title();
            // The "@[ill]" token in the message is replaced by MySceneManager.strs[1], here
            // "Hero".
            MySceneManager.Inst.strs[1] = "Hero";
            Ticker.Create("Hello @[ill]");
            Host.Run(0.1f);
            // After 0.1 s only part of the message is typed; by 0.6 s it is complete.
            Assert.Equal("Hello", Play.Shown("Ticker(Clone)/Text"));
            Host.Run(0.5f);
            Assert.Equal("Hello Hero", Play.Shown("Ticker(Clone)/Text"));
            Assert.Equal(464, GameObject.Find("Image").transform.localPosition.x);
            Host.Run(2f);
            // Two more seconds let the ticker fade and destroy itself.
            Assert.Null(GameObject.Find("Ticker(Clone)"));
        }

        [Fact]
        public void UIFadeFadesAnImageOrElseACanvasGroup()
        {
            Play.Title();
            var image = Game.Make("Image").AddComponent<Image>();
            var group = Game.Make("Group").AddComponent<CanvasGroup>();
            int done = 0;
            // Fade(true) takes the Image from clear to opaque and Fade(false) takes the
            // CanvasGroup to alpha 0; halfway through, the image alpha is near 0.5 and after 0.55
            // s both callbacks have fired.
            image.gameObject.AddComponent<UIFade>().Fade(true, 0.5f, () => done++);
            group.gameObject.AddComponent<UIFade>().Fade(false, 0.5f, () => done++);
            Host.Run(0.25f);
            Assert.InRange(image.color.a, 0.4f, 0.6f);
            Host.Run(0.3f);
            Assert.Equal(new[] { 2f, 1f, 0f }, new[] { done, image.color.a, group.alpha });
        }

        [Fact]
        public void TogglesShowTheirState()
        {
            Play.Title();
            var toggleImage = Game.Make("Toggle").AddComponent<ToggleImage>();
            toggleImage.offGraphic = Game.Make("Off").AddComponent<Image>();
            // A frame passes first so ToggleImage can read the toggle's off state and show the off
            // graphic.
            Host.Frame();
            Assert.True(toggleImage.offGraphic.enabled);
            toggleImage.GetComponent<Toggle>().isOn = true;
            Assert.False(toggleImage.offGraphic.enabled);

            var go = Game.Make("Row");
            var toggle = go.AddComponent<Toggle>();
            var selected = Game.Make("Selected", go.transform);
            // The row gets its label and value texts through named fields, and the child named
            // Selected serves as its highlight.
            var row = Game.Add<LabelAndValueToggle>(go, "label", Game.Label(go.transform, "Label", ""), "value", Game.Label(go.transform, "Value", ""));
            toggle.onValueChanged.AddListener(row.OnChanged);
            bool? checkedNow = null;
            row.onChecked.AddListener(on => checkedNow = on);
            row.OnPointerEnter(null);
            Assert.True(selected.activeSelf);
            row.OnPointerExit(null);
            // Pointer exit hides the highlight only while the toggle is off; once it is on, the
            // highlight stays and onChecked reports true.
            Assert.False(selected.activeSelf);
            Play.Said();
            toggle.isOn = true;
            row.OnPointerExit(null);
            Assert.True(selected.activeSelf && checkedNow == true);
            row.ClearSelected();
            Assert.False(selected.activeSelf || row.IsOn());
            // Across turning the toggle on and ClearSelected, exactly one button sound is logged.
            Assert.Equal("SE Button\n", Play.Said().Replace("\r", ""));
        }

        [Fact]
        public void ButtonsSoundHighlightAndReportThePointer()
        {
            Play.Title();
            var button = Game.MakeButton(null, "Save", "Save");
            button.gameObject.AddComponent<ButtonClick>();
            var highlight = button.gameObject.AddComponent<ButtonHighlight>();
            var events = button.gameObject.AddComponent<ButtonEvents>();
            int entered = 0;
            events.onPointerEnterEvent.AddListener(() => entered++);
            Host.Frame();
            Play.Said();
            Commands.Click("Save");
            Assert.Equal("SE Button\n", Play.Said().Replace("\r", ""));
            highlight.OnPointerEnter(null);
            events.OnPointerEnter(null);
            // Hovering raises the button's color multiplier to 1.1; deactivating the object
            // restores 1, and a non-interactable button ignores hover.
            Assert.Equal(1.1f, button.colors.colorMultiplier);
            Assert.Equal(1, entered);
            button.gameObject.SetActive(false);
            Assert.Equal(1f, button.colors.colorMultiplier);
            button.interactable = false;
            highlight.OnPointerEnter(null);
            Assert.Equal(1f, button.colors.colorMultiplier);
        }

        [Fact]
        public void ScrollBarHidesWhenTheContentFits()
        {
            Play.Title();
            var bar = Game.Make("Bar").AddComponent<Image>();
            var handle = Game.Make("Handle", bar.transform).AddComponent<Image>().rectTransform;
            Game.Add<HideScrollBar>(bar.gameObject, "handle", handle);
            // With the handle as tall as the bar, the content fits and both the bar image and the
            // handle are hidden; a 40-high handle brings both back.
            bar.rectTransform.sizeDelta = handle.sizeDelta = new Vector2(10, 100);
            // The check runs per frame, so a frame must pass after each size change.
            Host.Frame();
            Assert.False(bar.enabled || handle.gameObject.activeSelf);
            handle.sizeDelta = new Vector2(10, 40);
            Host.Frame();
            Assert.True(bar.enabled && handle.gameObject.activeSelf);
        }

        [Fact]
        public void ScreenEffectFadesAndFlashes()
        {
            Play.Title();
            var effect = ScreenEffect.Inst;
            int done = 0;
            effect.Fade(Color.white, 0.5f, () => done++);
            Assert.True(effect.isFading);
            Host.Run(0.6f);
            // Once the 0.5 s fade ends, the overlay is fully opaque white and isFaded stays set.
            Assert.True(effect.isFaded && !effect.isFading);
            Assert.Equal(1f, ((Color)Play.Get(effect, "nowColor")).a);
            effect.FadeReset(0.5f, () => done++);
            // The reset fade and the flash run at once, and all three callbacks must have fired
            // within 0.6 s, leaving the overlay clear.
            effect.StartCoroutine(effect.Flash(0.1f, 0.1f, 0.1f, () => done++));
            Host.Run(0.6f);
            Assert.False(effect.isFaded);
            Assert.Equal(0f, ((Color)Play.Get(effect, "nowColor")).a);
            Assert.Equal(3, done);
        }

        [Fact]
        public void CursorChangesWhileThePointerIsOnItsObject()
        {
            Play.Title();
            var pointer = Game.Make("Link").AddComponent<CursorPointer>();
            pointer.OnPointerEnter(null);
            Assert.Same(Resources.Load("Image/Etc/Cursor", typeof(Texture2D)), Cursor.current);
            pointer.OnPointerExit(null);
            // Pointer exit clears the custom cursor back to none.
            Assert.Null(Cursor.current);
        }

        [Fact]
        public void SceneStackDeactivatesAndRestores()
        {
            Play.Title();
            var scenes = MySceneManager.Inst;
            var title = scenes.current;
            // Popping an empty stack returns null instead of failing.
            Assert.Null(scenes.Pop());
            scenes.Push(title);
            Assert.False(title.gameObject.activeSelf);
            // A pushed scene is deactivated, so the stack holds one scene and none is active until
            // Pop reactivates it.
            Assert.Equal(new[] { 1, 0 }, new[] { scenes.Count(), scenes.ActiveCount() });
            Assert.Same(title, scenes.Pop());
            Assert.True(title.gameObject.activeSelf);
            scenes.strs[0] = "x";
            // ResetParam sets the shared string slots back to empty strings.
            scenes.ResetParam();
            Assert.Equal("", scenes.strs[0]);
        }
    }
}
