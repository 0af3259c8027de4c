/*
 * Builds a message box from a prefab. Create loads "Prefabs/Dialog", instantiates it and calls
 * Display, which fills in the title and message and adds one button per item under Panel/Buttons.
 * Clicking a button passes its index to the callback, fades the dialog out, and destroys it once
 * the fade ends. CreateOk is the one-button form.
 */
using UnityEngine;
using UnityEngine.UI;
using Alvimex.Manager;
using Alvimex.Common;

namespace Alvimex.UI
{
    public class Dialog : MonoBehaviour
    {
        const float FADE_TIME = 0.2f;
        public Button pButton;
        CanvasGroup canvasGroup;
        Transform buttons;
        UIFade uiFade;

        Text title;
        Text message;

        OnClick callback;

        void Awake()
        {
            canvasGroup = GetComponent<CanvasGroup>();
            uiFade = GetComponent<UIFade>();
            // These paths are relative to this object, so the prefab must contain Panel/Buttons,
            // Panel/Title and Panel/Message.
            buttons = transform.FindChild("Panel/Buttons");
            title = transform.FindChild("Panel/Title").GetComponent<Text>();
            message = transform.FindChild("Panel/Message").GetComponent<Text>();
        }

        void Update()
        {

        }

        void ButtonClicked(int n)
        {
            if (callback != null) callback(n);
            uiFade.Fade(false, FADE_TIME);
            // The destroy is delayed by FADE_TIME so the fade-out can finish; the callback runs
            // before the fade starts.
            Destroy(gameObject, FADE_TIME);
        }

        public void Display(string title, string message, string[] items, OnClick callback)
        {
            this.title.text = title;
            this.message.text = message;
            this.callback = callback;

            for (int i = 0; i < items.Length; i++)
            {
                var button = Instantiate(pButton);
                // Passing false keeps the prefab's local layout instead of its world position.
                button.transform.SetParent(buttons, false);
                button.GetComponentInChildren<Text>().text = items[i];

                // Each button needs its own copy of the index, because a for loop shares one i
                // across all lambdas; capturing i would make every button report items.Length.
                int n = i;
                button.onClick.AddListener(() => ButtonClicked(n));
            }

            uiFade.Fade(true, FADE_TIME);
        }

        public delegate void OnClick(int index);

        public static void CreateOk(string title, string message, OnClick callback)
        {
            Create(title, message, new string[] { "OK" }, callback);
        }

        public static void Create(string title, string message, string[] items, OnClick callback)
        {
            var dialog = Instantiate(Resources.Load("Prefabs/Dialog", typeof(Dialog))) as Dialog;
            dialog.Display(title, message, items, callback);
        }
    }
}
