// Stand-in for DOTween (DG.Tweening): the path tween EnemyPlaneControl uses. DOPath really moves
// the transform from where it stands through the waypoints, on straight segments at an even speed
// over the duration of scaled time; it can close the path, loop, face its travel and call
// OnComplete. Live tweens are advanced, as in the real library, from the Update of a hidden
// "[DOTween]" object that is kept across scenes.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum PathType { Linear, CatmullRom }

    public enum PathMode { Ignore, Full3D }

    public enum AxisConstraint { None = 0, X = 2 }

    public enum Ease { Unset, Linear }

    public enum LoopType { Restart }

    public static class ShortcutExtensions
    {
        private static readonly List<Tweener> tweens = new List<Tweener>();
        private static GameObject manager;

        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            if (manager == null)
            {
                manager = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(manager);
                manager.AddComponent<TweenUpdater>();
            }
            var tween = new Tweener(target, path, duration);
            tweens.Add(tween);
            return tween;
        }

        public static int DOKill(this Transform target)
        {
            return tweens.RemoveAll(t => t.target == target);
        }

        internal static void StepAll()
        {
            // A callback may kill or start tweens, so a copy is stepped.
            foreach (Tweener tween in tweens.ToArray())
            {
                if (tween.target == null)
                {
                    tweens.Remove(tween);
                }
                else if (tweens.Contains(tween) && tween.Step(Time.deltaTime))
                {
                    tweens.Remove(tween);
                    tween.onComplete?.Invoke();
                }
            }
        }
    }

    internal sealed class TweenUpdater : MonoBehaviour
    {
        void Update()
        {
            ShortcutExtensions.StepAll();
        }
    }

    public class Tweener
    {
        internal readonly Transform target;
        internal TweenCallback onComplete;
        private readonly Vector3[] waypoints;
        private readonly float duration;
        private List<Vector3> points;
        private bool lookAt;
        private bool noPitch;
        private int loops = 1;
        private float elapsed;

        internal Tweener(Transform target, Vector3[] path, float duration)
        {
            this.target = target;
            waypoints = path;
            this.duration = duration;
            SetOptions(false, AxisConstraint.None, AxisConstraint.None);
        }

        public Tweener SetOptions(AxisConstraint lockPosition, AxisConstraint lockRotation) => SetOptions(false, lockPosition, lockRotation);

        /// <summary>
        /// A closed path ends back at the start; a locked X rotation keeps the look-at from pitching.
        /// </summary>
        public Tweener SetOptions(bool closePath, AxisConstraint lockPosition, AxisConstraint lockRotation)
        {
            points = new List<Vector3> { target.position };
            points.AddRange(waypoints);
            if (closePath)
            {
                points.Add(points[0]);
            }
            noPitch = lockRotation == AxisConstraint.X;
            return this;
        }

        public Tweener SetLookAt(float lookAhead)
        {
            lookAt = true;
            return this;
        }

        /// <summary>
        /// Every path here plays at an even speed.
        /// </summary>
        public Tweener SetEase(Ease ease) => this;

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>
        /// -1 loops forever, each loop from the start again.
        /// </summary>
        public Tweener SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops;
            return this;
        }

        /// <summary>
        /// Moves the target on; true once the last loop has ended.
        /// </summary>
        internal bool Step(float deltaTime)
        {
            elapsed += deltaTime;
            while (elapsed >= duration && loops != 1)
            {
                elapsed -= duration;
                loops = loops < 0 ? loops : loops - 1;
            }
            float total = 0;
            for (int i = 1; i < points.Count; i++)
            {
                total += Vector3.Distance(points[i - 1], points[i]);
            }
            float distance = Mathf.Min(elapsed / duration, 1) * total;
            for (int i = 1; i < points.Count; i++)
            {
                float segment = Vector3.Distance(points[i - 1], points[i]);
                if (distance <= segment || i == points.Count - 1)
                {
                    Vector3 direction = points[i] - points[i - 1];
                    target.position = points[i - 1] + direction * (segment > 0 ? Mathf.Min(distance / segment, 1) : 1);
                    if (lookAt)
                    {
                        Face(direction);
                    }
                    break;
                }
                distance -= segment;
            }
            return elapsed >= duration;
        }

        private void Face(Vector3 direction)
        {
            if (noPitch)
            {
                direction.y = 0;
            }
            if (direction.magnitude > 1e-5f)
            {
                target.rotation = Quaternion.LookRotation(direction, Vector3.up);
            }
        }
    }
}
