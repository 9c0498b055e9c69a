// Stand-in for the Spine runtime's skeleton data, skeleton and animation state: tracks keep their entry and raise Start, keyed events, Complete, Interrupt and End as their animation's duration passes in frame time; nothing is mixed, posed or drawn.
using System.Collections.Generic;

namespace Spine
{
    public class EventData
    {
        public EventData(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class Event
    {
        public Event(float time, EventData data)
        {
            Time = time;
            Data = data;
        }

        public EventData Data { get; private set; }
        public float Time { get; private set; }
    }

    public class Animation
    {
        private readonly List<Event> timeline;

        public Animation(string name, float duration, List<Event> timeline = null)
        {
            Name = name;
            Duration = duration;
            this.timeline = timeline ?? new List<Event>();
        }

        public string Name { get; private set; }
        public float Duration { get; set; }

        internal IEnumerable<Event> EventsBetween(float fromTime, float toTime)
        {
            foreach (Event e in timeline)
            {
                if (e.Time >= fromTime && e.Time < toTime)
                {
                    yield return e;
                }
            }
        }
    }

    public class SlotData
    {
        public SlotData(int index, string name)
        {
            Index = index;
            Name = name;
        }

        public int Index { get; private set; }
        public string Name { get; private set; }
    }

    public class Slot
    {
        public Slot(SlotData data)
        {
            Data = data;
        }

        public SlotData Data { get; private set; }
        public Attachment Attachment { get; set; }
    }

    public class SkeletonData
    {
        public SkeletonData(IEnumerable<Animation> animations, IEnumerable<string> slotNames)
        {
            Animations = new List<Animation>(animations);
            Slots = new List<SlotData>();
            foreach (string slotName in slotNames)
            {
                Slots.Add(new SlotData(Slots.Count, slotName));
            }
        }

        public List<Animation> Animations { get; private set; }
        public List<SlotData> Slots { get; private set; }

        public Animation FindAnimation(string animationName)
        {
            return Animations.Find(a => a.Name == animationName);
        }
    }

    public class AnimationStateData
    {
        public AnimationStateData(SkeletonData skeletonData)
        {
            SkeletonData = skeletonData;
        }

        public SkeletonData SkeletonData { get; private set; }

        public void SetMix(string fromName, string toName, float duration)
        {
        }

        public void SetMix(Animation from, Animation to, float duration)
        {
        }
    }

    public class TrackEntry
    {
        internal bool started;
        internal bool completedOnce;

        internal TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackIndex = trackIndex;
            Animation = animation;
            Loop = loop;
            TimeScale = 1f;
        }

        public event AnimationState.TrackEntryDelegate Start, Interrupt, End, Complete;
        public event AnimationState.TrackEntryEventDelegate Event;

        public int TrackIndex { get; private set; }
        public TrackEntry Next { get; internal set; }
        public float Delay { get; set; }
        public Animation Animation { get; private set; }
        public bool Loop { get; set; }
        public float TimeScale { get; set; }
        public float TrackTime { get; set; }

        public float AnimationEnd
        {
            get { return Animation.Duration; }
        }

        public float AnimationTime
        {
            get
            {
                if (Loop && AnimationEnd > 0f)
                {
                    return TrackTime % AnimationEnd;
                }
                return System.Math.Min(TrackTime, AnimationEnd);
            }
        }

        public bool IsComplete
        {
            get { return TrackTime >= AnimationEnd; }
        }

        internal void Advance(float delta)
        {
            if (!started)
            {
                started = true;
                Start?.Invoke(this);
            }
            float before = TrackTime;
            TrackTime += delta * TimeScale;
            float duration = AnimationEnd;
            if (!Loop && completedOnce)
            {
                return;
            }
            if (duration <= 0f)
            {
                completedOnce = true;
                Complete?.Invoke(this);
                return;
            }
            float passStart = (float)System.Math.Floor(before / duration) * duration;
            while (true)
            {
                foreach (Event e in Animation.EventsBetween(before - passStart, TrackTime - passStart))
                {
                    Event?.Invoke(this, e);
                }
                if (TrackTime - passStart < duration)
                {
                    return;
                }
                completedOnce = true;
                Complete?.Invoke(this);
                if (!Loop)
                {
                    return;
                }
                passStart += duration;
                before = passStart;
            }
        }

        internal void RaiseInterrupt()
        {
            Interrupt?.Invoke(this);
        }

        internal void RaiseEnd()
        {
            End?.Invoke(this);
        }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        private readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public AnimationState(AnimationStateData data)
        {
            Data = data;
            TimeScale = 1f;
        }

        public AnimationStateData Data { get; private set; }
        public float TimeScale { get; set; }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return SetAnimation(trackIndex, FindOrBlank(animationName), loop);
        }

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            TrackEntry entry = new TrackEntry(trackIndex, animation, loop);
            Replace(trackIndex, entry);
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            Animation animation = FindOrBlank(animationName);
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                return SetAnimation(trackIndex, animation, loop);
            }
            while (last.Next != null)
            {
                last = last.Next;
            }
            TrackEntry entry = new TrackEntry(trackIndex, animation, loop);
            entry.Delay = delay <= 0f ? System.Math.Max(last.AnimationEnd + delay, 0f) : delay;
            last.Next = entry;
            return entry;
        }

        private Animation FindOrBlank(string animationName)
        {
            return Data.SkeletonData.FindAnimation(animationName) ?? new Animation(animationName, 1f);
        }

        private void Replace(int trackIndex, TrackEntry entry)
        {
            while (tracks.Count <= trackIndex)
            {
                tracks.Add(null);
            }
            TrackEntry previous = tracks[trackIndex];
            tracks[trackIndex] = entry;
            if (previous != null)
            {
                previous.Next = null;
                previous.RaiseInterrupt();
                previous.RaiseEnd();
            }
        }

        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry entry = tracks[i];
                if (entry == null)
                {
                    continue;
                }
                entry.Advance(delta * TimeScale);
                while (entry.Next != null && entry.TrackTime >= entry.Next.Delay)
                {
                    TrackEntry next = entry.Next;
                    float carried = (entry.TrackTime - next.Delay) / (entry.TimeScale == 0f ? 1f : entry.TimeScale);
                    Replace(i, next);
                    next.Advance(carried);
                    entry = next;
                }
            }
        }
    }

    public class Skeleton
    {
        private readonly List<Slot> slots = new List<Slot>();

        public Skeleton(SkeletonData data)
        {
            Data = data;
            foreach (SlotData slotData in data.Slots)
            {
                slots.Add(new Slot(slotData));
            }
        }

        public SkeletonData Data { get; private set; }
        public bool FlipX { get; set; }
        public bool FlipY { get; set; }

        public Skin Skin { get; set; }

        public Slot FindSlot(string slotName)
        {
            return slots.Find(s => s.Data.Name == slotName);
        }

        public int FindSlotIndex(string slotName)
        {
            return slots.FindIndex(s => s.Data.Name == slotName);
        }

        public void SetAttachment(string slotName, string attachmentName)
        {
            int index = FindSlotIndex(slotName);
            Attachment attachment = index < 0 || Skin == null ? null : Skin.GetAttachment(index, attachmentName);
            if (attachment == null)
            {
                throw new System.Exception("Attachment not found: " + attachmentName + ", for slot: " + slotName);
            }
            slots[index].Attachment = attachment;
        }

        public void SetToSetupPose()
        {
        }
    }
}
