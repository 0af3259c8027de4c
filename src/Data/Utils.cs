namespace Alvimex.Data
{
    using System.Collections;
    using Alvimex.Common;
    using UnityEngine;

    public static class Utils
    {
        /// <summary>
        /// 抽選: true with a chance of percent in 100.
        /// </summary>
        public static bool Lottery(int percent)
        {
            return Random.Range(0, 100) < percent;
        }

        /// <summary>
        /// Coroutine that calls back after the wait.
        /// </summary>
        public static IEnumerator Wait(Callback callback, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            callback();
        }
    }
}
