// Stand-in for DOTween (DG.Tweening): DOMove as a coroutine on the stand-in's frame loop.
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>Moves the transform from where it is to endValue over duration seconds of frame time.</summary>
        public static void DOMove(this Transform target, Vector3 endValue, float duration) =>
            FrameLoop.StartCoroutine(Move(target, endValue, duration));

        private static IEnumerator Move(Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.position;
            float elapsed = 0f;
            while (elapsed < duration)
            {
                yield return null;
                elapsed += Time.deltaTime;
                float t = elapsed / duration;
                target.position = new Vector3(Mathf.Lerp(start.x, endValue.x, t), Mathf.Lerp(start.y, endValue.y, t),
                    Mathf.Lerp(start.z, endValue.z, t));
            }
            target.position = endValue;
        }
    }
}
