// Stand-in for the Spine runtime's AnimationState, TrackEntry, Event and EventData: each track
// has a current entry and a queue; Update(delta) advances the entries' time, fires the timed
// events the placeholder SkeletonDataAsset lists, marks entries complete and promotes queued ones.
using System;
using System.Collections.Generic;
using Spine.Unity;

namespace Spine
{
    public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

    public class AnimationState
    {
        internal const string EmptyAnimationName = "<empty>";

        class Track
        {
            public TrackEntry current;
            public readonly List<TrackEntry> queue = new List<TrackEntry>();
            // Time spent with no current entry, so a delay on an empty track counts from the add.
            public float idleTime;
        }

        readonly SkeletonDataAsset data;
        readonly Dictionary<int, Track> tracks = new Dictionary<int, Track>();
        readonly Dictionary<string, EventData> eventData = new Dictionary<string, EventData>();

        public event TrackEntryEventDelegate Event;

        public AnimationState(SkeletonDataAsset data)
        {
            this.data = data;
        }

        // Replaces the track's current entry at once and clears that track's queue.
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Track track = GetTrack(trackIndex);
            SkeletonDataAsset.AnimationInfo info = SkeletonDataAsset.FindAnimation(data, animationName);
            float duration = info != null ? info.duration : SkeletonDataAsset.DefaultDuration;
            var events = new List<KeyValuePair<string, float>>();
            if (info != null && info.events != null)
            {
                events.AddRange(info.events);
                events.Sort((a, b) => a.Value.CompareTo(b.Value));
            }
            track.queue.Clear();
            track.current = new TrackEntry(animationName, loop, duration, events);
            return track.current;
        }

        // Queues an empty entry that becomes current once the entry before it has played `delay`
        // seconds (or `delay` seconds from now on an empty track).
        public TrackEntry AddEmptyAnimation(int trackIndex, float mixDuration, float delay)
        {
            Track track = GetTrack(trackIndex);
            if (track.current == null && track.queue.Count == 0) track.idleTime = 0f;
            var entry = new TrackEntry(EmptyAnimationName, false, 0f, new List<KeyValuePair<string, float>>());
            entry.MixDuration = mixDuration;
            entry.delay = delay;
            track.queue.Add(entry);
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return tracks.TryGetValue(trackIndex, out Track track) ? track.current : null;
        }

        public void Update(float delta)
        {
            // Event handlers may set animations on new tracks, so walk a copy of the indices.
            foreach (int index in new List<int>(tracks.Keys))
            {
                Track track = tracks[index];
                if (track.current != null) Advance(track, track.current, delta);
                else track.idleTime += delta;

                while (track.queue.Count > 0)
                {
                    float played = track.current != null ? track.current.TrackTime : track.idleTime;
                    if (played < track.queue[0].delay) break;
                    track.current = track.queue[0];
                    track.queue.RemoveAt(0);
                }
            }
        }

        Track GetTrack(int trackIndex)
        {
            if (!tracks.TryGetValue(trackIndex, out Track track))
            {
                track = new Track();
                tracks[trackIndex] = track;
            }
            return track;
        }

        void Advance(Track track, TrackEntry entry, float delta)
        {
            // Events fire when their time lies in (from, to]; before the first step `from` is -1
            // so an event at time 0 fires too. Looping entries repeat them every loop.
            float from = entry.lastTime;
            float to = entry.TrackTime + delta;
            entry.TrackTime = to;
            entry.lastTime = to;
            float duration = entry.duration;
            int firstLoop = 0, lastLoop = 0;
            if (entry.Loop && duration > 0f)
            {
                firstLoop = Math.Max(0, (int)Math.Floor(from / duration));
                lastLoop = (int)Math.Floor(to / duration);
            }
            for (int loop = firstLoop; loop <= lastLoop; loop++)
            {
                foreach (KeyValuePair<string, float> ev in entry.events)
                {
                    if (ev.Value > duration) continue;
                    float time = loop * duration + ev.Value;
                    if (time > from && time <= to) Fire(entry, ev.Key);
                    // A handler replaced this entry: the rest of it never plays.
                    if (track.current != entry) return;
                }
            }
            if (entry.TrackTime >= duration) entry.IsComplete = true;
        }

        void Fire(TrackEntry entry, string eventName)
        {
            if (!eventData.TryGetValue(eventName, out EventData ed))
            {
                ed = new EventData(eventName);
                eventData[eventName] = ed;
            }
            Event?.Invoke(entry, new Spine.Event(ed));
        }
    }

    public class TrackEntry
    {
        internal readonly float duration;
        internal readonly List<KeyValuePair<string, float>> events;
        internal float delay;
        internal float lastTime = -1f;

        internal TrackEntry(string animationName, bool loop, float duration, List<KeyValuePair<string, float>> events)
        {
            AnimationName = animationName;
            Loop = loop;
            this.duration = duration;
            this.events = events;
        }

        // Name of the animation this entry plays ("<empty>" for an empty entry), for the host.
        public string AnimationName { get; }
        internal bool Loop { get; }
        // Seconds this entry has played.
        public float TrackTime { get; internal set; }
        // True once the track time has reached the animation's duration (the first loop's end
        // for looping entries, which keep playing).
        public bool IsComplete { get; internal set; }
        // Stored only.
        public float AttachmentThreshold { get; set; }
        public float MixDuration { get; set; }
    }

    public class Event
    {
        public Event(EventData data)
        {
            Data = data;
        }

        public EventData Data { get; }
    }

    public class EventData
    {
        // The scripts read both e.Data.name and e.Data.Name.
        public string name;

        public EventData(string name)
        {
            this.name = name;
        }

        public string Name => name;
    }
}
