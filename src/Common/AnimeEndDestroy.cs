/*
 * Destroys the GameObject carrying this component when OnAnimationFinish is called.
 */
using UnityEngine;

namespace Alvimex.Common
{
    public class AnimeEndDestroy : MonoBehaviour
    {
        public void OnAnimationFinish()
        {
            GameObject.Destroy(gameObject);
        }
    }
}
