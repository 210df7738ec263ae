// Stand-in for the Spine runtime (Spine, Spine.Unity): skeletons and animation states remember what was set
// (animation per track, queued animations, skin) and advance queued animations as time passes. Nothing is
// drawn. Animation lengths are 1 s unless the SkeletonDataAsset says otherwise.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; }
        public float Duration { get; set; }
        public override string ToString() => Name;
    }

    public class Skin
    {
        public Skin(string name) => Name = name;
        public string Name { get; }
    }

    public class SkeletonData
    {
        public List<Animation> Animations { get; } = new List<Animation>();
        public List<Skin> Skins { get; } = new List<Skin>();

        /// <summary>Finds an animation by name; a name the data doesn't list yet is added with the default length.</summary>
        public Animation FindAnimation(string name)
        {
            Animation a = Animations.FirstOrDefault(x => x.Name == name);
            if (a == null)
            {
                a = new Animation(name, 1f);
                Animations.Add(a);
            }
            return a;
        }
    }

    public class Skeleton
    {
        public Skeleton(SkeletonData data) => Data = data;
        public SkeletonData Data { get; }
        public Skin Skin { get; private set; }
        public float ScaleX { get; set; } = 1f;
        public float ScaleY { get; set; } = 1f;

        /// <summary>
        /// A name the data doesn't list gives a new skin of that name here, unlike the Spine
        /// runtime, which throws.
        /// </summary>
        public void SetSkin(string skinName) => Skin = Data.Skins.FirstOrDefault(s => s.Name == skinName) ?? new Skin(skinName);
        public void SetSkin(Skin newSkin) => Skin = newSkin;
        /// <summary>
        /// These have empty bodies, since no bones or slots are kept, while the Spine runtime
        /// resets them to the setup pose.
        /// </summary>
        public void SetSlotsToSetupPose() { }
        public void SetToSetupPose() { }
        public void SetBonesToSetupPose() { }
    }

    public class TrackEntry
    {
        internal TrackEntry next;
        internal float delay;

        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
        public int TrackIndex { get; internal set; }
        public float TrackTime { get; set; }
        public float TimeScale { get; set; } = 1f;
        public bool IsComplete => !Loop && TrackTime >= Animation.Duration;

        public event Action<TrackEntry> Complete;
        public event Action<TrackEntry> End;

        internal void RaiseComplete() => Complete?.Invoke(this);
        internal void RaiseEnd() => End?.Invoke(this);
    }

    public class AnimationState
    {
        readonly SkeletonData data;
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public AnimationState(SkeletonData data) => this.data = data;

        public float TimeScale { get; set; } = 1f;

        /// <summary>
        /// An unknown name plays a new 1 s animation here (see FindAnimation), whereas the Spine
        /// runtime throws for an animation it can't find.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) => SetAnimation(trackIndex, data.FindAnimation(animationName), loop);

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            if (tracks.TryGetValue(trackIndex, out TrackEntry old))
                old.RaiseEnd();
            var entry = new TrackEntry { Animation = animation, Loop = loop, TrackIndex = trackIndex };
            tracks[trackIndex] = entry;
            return entry;
        }

        /// <summary>Queues after the last queued entry of the track; plays at once on an empty track.</summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            if (!tracks.TryGetValue(trackIndex, out TrackEntry last))
                return SetAnimation(trackIndex, animationName, loop);
            while (last.next != null)
                last = last.next;
            var entry = new TrackEntry { Animation = data.FindAnimation(animationName), Loop = loop, TrackIndex = trackIndex, delay = delay };
            last.next = entry;
            return entry;
        }

        /// <summary>
        /// Clears the track at once and returns null, whereas the Spine runtime queues an empty
        /// animation that mixes out over mixDuration and returns its entry.
        /// </summary>
        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
        {
            ClearTrack(trackIndex);
            return null;
        }

        public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out TrackEntry e) ? e : null;

        public void ClearTrack(int trackIndex)
        {
            if (tracks.Remove(trackIndex, out TrackEntry e))
                e.RaiseEnd();
        }

        public void ClearTracks()
        {
            foreach (int index in tracks.Keys.ToList())
                ClearTrack(index);
        }

        /// <summary>Moves every track on; a finished entry hands over to the next queued one.</summary>
        public void Update(float delta)
        {
            foreach (int index in tracks.Keys.ToList())
            {
                TrackEntry e = tracks[index];
                bool wasComplete = e.IsComplete;
                e.TrackTime += delta * TimeScale * e.TimeScale;
                if (!wasComplete && e.IsComplete)
                    e.RaiseComplete();
                TrackEntry next = e.next;
                if (next == null)
                    continue;
                float start = next.delay > 0f ? next.delay : e.Loop ? 0f : e.Animation.Duration;
                if (e.TrackTime >= start)
                {
                    e.RaiseEnd();
                    next.TrackTime = e.TrackTime - start;
                    tracks[index] = next;
                }
            }
        }

        /// <summary>
        /// Poses nothing and always returns true; the Spine runtime applies the tracks to the
        /// skeleton and reports whether any were applied.
        /// </summary>
        public bool Apply(Skeleton skeleton) => true;
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        /// <summary>The animations the skeleton file holds, in its order, each 1 s long unless set in animationDurations.</summary>
        public List<string> animationNames = new List<string>();
        public List<float> animationDurations = new List<float>();
        public List<string> skinNames = new List<string>();

        [NonSerialized] SkeletonData data;

        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (data != null)
                return data;
            data = new SkeletonData();
            for (int i = 0; i < animationNames.Count; i++)
                data.Animations.Add(new Animation(animationNames[i], i < animationDurations.Count ? animationDurations[i] : 1f));
            data.Skins.AddRange(skinNames.Select(s => new Skin(s)));
            return data;
        }

        public void Clear() => data = null;
    }

    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName = "";
        public string startingAnimation = "";
        public bool startingLoop;
        public float timeScale = 1f;
        public bool freeze;
        public bool unscaledTime;

        [NonSerialized] Spine.AnimationState state;
        [NonSerialized] Skeleton skeleton;

        public Spine.AnimationState AnimationState
        {
            get
            {
                if (state == null)
                    Initialize(false);
                return state;
            }
        }

        public Skeleton Skeleton
        {
            get
            {
                if (skeleton == null)
                    Initialize(false);
                return skeleton;
            }
            set => skeleton = value;
        }

        public bool IsValid => skeleton != null;

        /// <summary>Builds the skeleton and state from skeletonDataAsset (an empty one without it) and starts startingAnimation.</summary>
        public void Initialize(bool overwrite)
        {
            if (!overwrite && state != null)
                return;
            SkeletonData data = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(true) : new SkeletonData();
            skeleton = new Skeleton(data);
            if (!string.IsNullOrEmpty(initialSkinName))
                skeleton.SetSkin(initialSkinName);
            state = new Spine.AnimationState(data);
            if (!string.IsNullOrEmpty(startingAnimation))
                state.SetAnimation(0, startingAnimation, startingLoop);
        }

        public void Clear()
        {
            state = null;
            skeleton = null;
        }

        /// <summary>
        /// Empty here; the Spine runtime resizes the RectTransform to the skeleton's bounds.
        /// </summary>
        public void MatchRectTransformWithBounds() { }

        public virtual void Update()
        {
            if (freeze)
                return;
            AnimationState.Update((unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * timeScale);
        }
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        [NonSerialized] Spine.AnimationState state;
        public Spine.AnimationState AnimationState => state ??= new Spine.AnimationState(skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(true) : new SkeletonData());
    }
}
