// Stand-in for DOTween's tween manager and its Transform shortcuts (DOPath, DOKill): live tweens
// are advanced by Time.deltaTime from the Update of a hidden "[DOTween]" GameObject, made on the
// first tween (kept across scene loads, and made again if it has been destroyed).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class TransformTweenExtensions
    {
        // Kills the transform's tweens (completing finite ones first when asked); returns how many.
        public static int DOKill(this Transform target, bool complete = false)
        {
            return TweenManager.Kill(target, complete);
        }

        public static Tweener DOPath(this Transform target, Vector3[] path, float duration,
            PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            var tween = new Tweener(target, path, duration);
            TweenManager.Add(tween);
            return tween;
        }
    }

    internal static class TweenManager
    {
        static readonly List<Tweener> tweens = new List<Tweener>();
        static GameObject managerObject;
        static TweenUpdater updater;

        internal static void Add(Tweener tween)
        {
            if (managerObject == null || updater == null)
            {
                managerObject = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(managerObject);
                updater = managerObject.AddComponent<TweenUpdater>();
            }
            tweens.Add(tween);
        }

        internal static void StepAll(float deltaTime)
        {
            // Callbacks may kill or start tweens, so step a copy.
            foreach (Tweener tween in tweens.ToArray()) tween.Step(deltaTime);
            tweens.RemoveAll(t => t.killed);
        }

        internal static int Kill(Transform target, bool complete)
        {
            int count = 0;
            foreach (Tweener tween in tweens.ToArray())
            {
                if (tween.killed || tween.target != target) continue;
                count++;
                if (complete) tween.Complete();
                tween.killed = true;
            }
            tweens.RemoveAll(t => t.killed);
            return count;
        }
    }

    internal sealed class TweenUpdater : MonoBehaviour
    {
        void Update()
        {
            TweenManager.StepAll(Time.deltaTime);
        }
    }
}
