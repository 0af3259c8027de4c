/*
 * Keeps a stack of SceneRoot objects, hiding each one when it is pushed and showing it again when
 * it is popped, so screens can be layered and returned to in reverse order. Also holds five string
 * and five int slots for passing values between scenes, which ResetParam empties.
 */
using Alvimex.Common;
using System.Collections.Generic;

namespace Alvimex.Manager
{
	public class MySceneManager : SingletonMonoBehaviour<MySceneManager>
    {
        public string[] strs { get; set; }
        public int[] nums { get; set; }
        public SceneRoot current { get; set; }
        Stack<SceneRoot> stack;

        void Awake()
        {
            stack = new Stack<SceneRoot>();
            strs = new string[5];
            nums = new int[5];
        }

        public void ResetParam()
        {
            // Slots become empty strings, not null.
            for (int i = 0; i < strs.Length; i++) strs[i] = string.Empty;
            for (int i = 0; i < nums.Length; i++) nums[i] = 0;
        }

        public void Push(SceneRoot scene)
        {
            scene.gameObject.SetActive(false);
            stack.Push(scene);
        }

        public SceneRoot Pop()
        {
            // Popping an empty stack returns null instead of throwing, so callers must check the
            // result.
            if (stack.Count == 0) return null;

            var scene = stack.Pop();
            scene.gameObject.SetActive(true);
            return scene;
        }

        public void Clear()
        {
            // Clear drops the references without reactivating anything, so scenes still on the
            // stack stay inactive.
            stack.Clear();
        }

        public int Count()
        {
            return stack.Count;
        }

        public int ActiveCount()
        {
            int num = 0;
            foreach (var item in stack)
            {
                // Counts stored scenes whose own active flag is set; Push deactivates each scene,
                // so this is nonzero only if something reactivated a scene while it was still
                // stacked.
                if (item.gameObject.activeSelf) num++;
            }
            return num;
        }
    }
}
