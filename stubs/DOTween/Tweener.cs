// Stand-in for DOTween's path tweener: moves a transform's world position from where it stood
// at creation through the waypoints (straight segments, constant speed along the total length),
// with loops, easing, an optional closed path, look-at along the travel direction, and OnComplete.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener
    {
        internal readonly Transform target;
        internal bool killed;

        readonly Vector3 start;
        readonly Vector3[] waypoints;
        readonly float duration;
        Vector3[] points;
        float[] lengths; // cumulative distance along the path at each point
        bool closed;
        AxisConstraint lockPosition;
        AxisConstraint lockRotation;
        bool lookAt;
        Ease ease = Ease.Linear;
        TweenCallback onComplete;
        int loops = 1; // -1 = forever
        LoopType loopType = LoopType.Restart;
        int loopsDone;
        float elapsed;

        internal Tweener(Transform target, Vector3[] path, float duration)
        {
            this.target = target;
            start = target.position;
            waypoints = path != null ? (Vector3[])path.Clone() : new Vector3[0];
            this.duration = duration;
            BuildPath();
        }

        public Tweener SetOptions(AxisConstraint lockPosition, AxisConstraint lockRotation)
        {
            return SetOptions(false, lockPosition, lockRotation);
        }

        // closePath adds a last segment back to the start point; a locked rotation axis X keeps
        // the look-at from pitching.
        public Tweener SetOptions(bool closePath, AxisConstraint lockPosition, AxisConstraint lockRotation)
        {
            closed = closePath;
            this.lockPosition = lockPosition;
            this.lockRotation = lockRotation;
            BuildPath();
            return this;
        }

        // The transform faces along the segment it travels; lookAhead is not used.
        public Tweener SetLookAt(float lookAhead)
        {
            lookAt = true;
            return this;
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        public Tweener SetLoops(int loops, LoopType loopType = LoopType.Restart)
        {
            this.loops = loops == 0 ? 1 : loops;
            this.loopType = loopType;
            return this;
        }

        void BuildPath()
        {
            var list = new List<Vector3> { start };
            list.AddRange(waypoints);
            if (closed) list.Add(start);
            points = list.ToArray();
            lengths = new float[points.Length];
            for (int i = 1; i < points.Length; i++)
                lengths[i] = lengths[i - 1] + (points[i] - points[i - 1]).magnitude;
        }

        internal void Step(float deltaTime)
        {
            if (killed) return;
            if (target == null)
            {
                killed = true;
                return;
            }
            elapsed += deltaTime;
            bool finished = false;
            if (duration <= 0f)
            {
                loopsDone = loops < 0 ? 0 : loops - 1;
                finished = true;
            }
            else
            {
                while (elapsed >= duration && (loops < 0 || loopsDone < loops - 1))
                {
                    elapsed -= duration;
                    loopsDone++;
                }
                if (elapsed >= duration) finished = true;
            }
            Apply(finished ? 1f : elapsed / duration);
            if (finished) Finish();
        }

        // Jumps a finite tween to its end and calls OnComplete; an endless one is only killed.
        internal void Complete()
        {
            if (killed) return;
            if (loops < 0 || target == null)
            {
                killed = true;
                return;
            }
            loopsDone = loops - 1;
            Apply(1f);
            Finish();
        }

        void Finish()
        {
            killed = true;
            onComplete?.Invoke();
        }

        void Apply(float t)
        {
            float p = Evaluate(ease, t);
            bool backward = loopType == LoopType.Yoyo && loopsDone % 2 == 1;
            if (backward) p = 1f - p;
            Vector3 direction;
            Vector3 position = PointAt(p * lengths[lengths.Length - 1], out direction);
            if (loopType == LoopType.Incremental)
                position = position + (points[points.Length - 1] - points[0]) * loopsDone;

            Vector3 current = target.position;
            if ((lockPosition & AxisConstraint.X) != 0) position.x = current.x;
            if ((lockPosition & AxisConstraint.Y) != 0) position.y = current.y;
            if ((lockPosition & AxisConstraint.Z) != 0) position.z = current.z;
            target.position = position;

            if (lookAt)
            {
                if (backward) direction = direction * -1f;
                if ((lockRotation & AxisConstraint.X) != 0) direction.y = 0f;
                // A zero direction keeps the last rotation.
                if (direction.magnitude > 1e-5f) target.rotation = Quaternion.LookRotation(direction, Vector3.up);
            }
        }

        // Point at a distance along the path, and the unit direction of the segment it lies on.
        Vector3 PointAt(float distance, out Vector3 direction)
        {
            direction = Vector3.zero;
            for (int i = 1; i < points.Length; i++)
            {
                float segment = lengths[i] - lengths[i - 1];
                if (segment <= 0f) continue;
                Vector3 step = points[i] - points[i - 1];
                direction = step * (1f / segment);
                if (distance <= lengths[i])
                    return points[i - 1] + step * ((distance - lengths[i - 1]) / segment);
            }
            return points[points.Length - 1];
        }

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2f - t);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                default: return t;
            }
        }
    }
}
