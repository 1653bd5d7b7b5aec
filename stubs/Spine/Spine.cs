// Stand-in for the Spine runtime (namespace Spine): animation state of track 0, skeleton slots and their colours.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public delegate void StartEndDelegate(AnimationState state, int trackIndex);

    public class AnimationState
    {
        // Every animation lasts this long in animation time (no skeleton data to read lengths from).
        internal const float Duration = 1f;

        internal class Track { public string name; public bool loop; public float time; public bool ended; }

        internal readonly object owner;
        internal Track current;

        // Fires when the animation of a track ends: a non-looping one has played its length, or any
        // one is replaced or cleared. The ended animation is still current while handlers run.
        public event StartEndDelegate End;

        internal AnimationState(object owner) { this.owner = owner; }

        internal string CurrentName { get { return current == null ? null : current.name; } }

        internal void SetAnimation(string name, bool loop)
        {
            Finish(current);
            current = string.IsNullOrEmpty(name) ? null : new Track { name = name, loop = loop };
        }

        internal void Restart(string name, bool loop)
        {
            current = string.IsNullOrEmpty(name) ? null : new Track { name = name, loop = loop };
        }

        internal void Update(float delta)
        {
            Track t = current;
            if (t == null || t.ended) return;
            t.time += delta;
            if (t.loop)
            {
                if (t.time >= Duration) t.time %= Duration;
                return;
            }
            if (t.time < Duration) return;
            Finish(t);
            if (current == t) current = null;
        }

        void Finish(Track t)
        {
            if (t == null || t.ended) return;
            t.ended = true;
            StartEndDelegate handlers = End;
            if (handlers != null) handlers(this, 0);
        }
    }

    public class SlotData
    {
        public readonly string Name;
        public SlotData(string name) { Name = name; }
    }

    public class Slot
    {
        public readonly SlotData Data;
        public float r = 1f, g = 1f, b = 1f, a = 1f;

        public Slot(SlotData data) { Data = data; }

        public void SetColor(Color c) { r = c.r; g = c.g; b = c.b; a = c.a; }
    }

    public class Skeleton
    {
        internal readonly object owner;
        public List<Slot> slots = new List<Slot>();
        public bool FlipX;

        // A copied component gets its own skeleton with the same slots, colours and flip.
        internal Skeleton(object owner, Skeleton from)
        {
            this.owner = owner;
            if (from == null) return;
            FlipX = from.FlipX;
            foreach (Slot s in from.slots)
                slots.Add(new Slot(s.Data) { r = s.r, g = s.g, b = s.b, a = s.a });
        }

        public Slot FindSlot(string slotName)
        {
            return slots.Find(s => s.Data.Name == slotName);
        }
    }
}
