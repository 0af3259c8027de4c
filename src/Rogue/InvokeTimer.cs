/*
 * Calls a stored callback once, on the first Update at or after a target time measured with
 * Time.time. Set arms it; calling Set again while it is still waiting keeps a single pending call,
 * replaces the callback and pushes the target later by the new duration.
 */
namespace Alvimex.Rogue
{
    using Alvimex.Common;
    using UnityEngine;

    internal class InvokeTimer : MonoBehaviour
    {
        /// <summary>
        /// コールバック
        /// </summary>
        private Callback callback;
        /// <summary>
        /// TimeSpanと時間を比較する
        /// </summary>
        private float eventTime;
        /// <summary>
        /// 呼び出すかどうかの変数
        /// </summary>
        private bool isSet = false;
        private bool isCalled = false;
        
        // Update is called once per frame
        void Update()
        {
            if (!isSet)
            {
                return;
            }

            if (isCalled)
            {
                return;
            }
            // Time.time follows Time.timeScale, so slowing or stopping the time scale delays the
            // call.
            if (eventTime <= Time.time)
            {
                callback.Invoke();
                isCalled = true;
                // Clearing isSet makes the next Set start a fresh deadline from the current time
                // instead of extending an old one.
                isSet = false;
            }
        }

        /// <summary>
        /// 管理クラスからイベントと時間(秒)セット
        /// </summary>
        public void Set(Callback callback, float time)
        {
            this.callback = callback;
            if (isSet)
            {
                // The extension adds to the existing deadline: armed at time 10 for 5 seconds,
                // then Set again with 5 at time 12, the call happens at 20 rather than 17.
                eventTime += time;
            }
            else
            {
                eventTime = Time.time + time;
            }
            isCalled = false;
            isSet = true;
        }
    }
}
