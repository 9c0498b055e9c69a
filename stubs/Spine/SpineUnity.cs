// Stand-in for Spine's Unity components (skeleton data asset, SkeletonRenderer/SkeletonAnimation, SkeletonGraphic, BoneFollower): the skeleton and animation state are built from the asset's data (a blank asset when none is set) and advanced each frame; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        [Serializable]
        public class AnimationInfo
        {
            public string name;
            public float duration = 1f;
            public List<EventInfo> events = new List<EventInfo>();
        }

        [Serializable]
        public class EventInfo
        {
            public string name;
            public float time;
        }

        public float scale = 0.01f;
        public List<string> slots = new List<string>();
        public List<AnimationInfo> animations = new List<AnimationInfo>();

        private SkeletonData skeletonData;
        private AnimationStateData stateData;

        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (skeletonData == null)
            {
                List<Animation> built = new List<Animation>();
                foreach (AnimationInfo info in animations)
                {
                    List<Event> timeline = new List<Event>();
                    foreach (EventInfo e in info.events ?? new List<EventInfo>())
                    {
                        timeline.Add(new Event(e.time, new EventData(e.name)));
                    }
                    built.Add(new Animation(info.name, info.duration, timeline));
                }
                skeletonData = new SkeletonData(built, slots ?? new List<string>());
            }
            return skeletonData;
        }

        public AnimationStateData GetAnimationStateData()
        {
            if (stateData == null)
            {
                stateData = new AnimationStateData(GetSkeletonData(false));
            }
            return stateData;
        }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public List<Slot> separatorSlots = new List<Slot>();
        public Skeleton skeleton;

        public SkeletonDataAsset SkeletonDataAsset
        {
            get { return skeletonDataAsset; }
        }

        public Skeleton Skeleton
        {
            get
            {
                Initialize(false);
                return skeleton;
            }
        }

        public bool valid
        {
            get { return skeleton != null; }
        }

        protected virtual void Awake()
        {
            if (GetComponent<MeshRenderer>() == null)
            {
                gameObject.AddComponent<MeshRenderer>();
            }
            Initialize(false);
        }

        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite)
            {
                return;
            }
            separatorSlots.Clear();
            if (skeletonDataAsset == null)
            {
                skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            }
            skeleton = new Skeleton(skeletonDataAsset.GetSkeletonData(false));
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public AnimationState state;
        public float timeScale = 1f;

        public AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return state;
            }
        }

        public override void Initialize(bool overwrite)
        {
            if (valid && !overwrite)
            {
                return;
            }
            base.Initialize(overwrite);
            state = new AnimationState(skeletonDataAsset.GetAnimationStateData());
        }

        public virtual void Update()
        {
            Update(Time.deltaTime);
        }

        public virtual void Update(float deltaTime)
        {
            AnimationState.Update(deltaTime * timeScale);
        }
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public float timeScale = 1f;
        private Skeleton skeleton;
        private AnimationState state;

        public SkeletonDataAsset SkeletonDataAsset
        {
            get { return skeletonDataAsset; }
        }

        public Skeleton Skeleton
        {
            get
            {
                Initialize(false);
                return skeleton;
            }
        }

        public AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return state;
            }
        }

        public void Initialize(bool overwrite)
        {
            if (skeleton != null && !overwrite)
            {
                return;
            }
            if (skeletonDataAsset == null)
            {
                skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            }
            skeleton = new Skeleton(skeletonDataAsset.GetSkeletonData(false));
            state = new AnimationState(skeletonDataAsset.GetAnimationStateData());
        }

        public virtual void Update()
        {
            Update(Time.deltaTime);
        }

        public virtual void Update(float deltaTime)
        {
            AnimationState.Update(deltaTime * timeScale);
        }
    }

    public class BoneFollower : MonoBehaviour
    {
        public SkeletonRenderer SkeletonRenderer;
        public string boneName;
        public bool followBoneRotation = true;
        public bool followLocalScale;
        public bool followSkeletonFlip = true;
        public bool followZPosition = true;
        public bool valid;

        public void Initialize()
        {
            valid = SkeletonRenderer != null && SkeletonRenderer.Skeleton != null && !string.IsNullOrEmpty(boneName);
            LateUpdate();
        }

        void LateUpdate()
        {
            if (!valid || SkeletonRenderer == null)
            {
                return;
            }
            Transform skeletonTransform = SkeletonRenderer.transform;
            Vector3 position = skeletonTransform.position;
            if (!followZPosition)
            {
                position.z = transform.position.z;
            }
            transform.position = position;
            if (followBoneRotation)
            {
                transform.rotation = skeletonTransform.rotation;
            }
            Vector3 scale = followLocalScale ? skeletonTransform.localScale : Vector3.one;
            if (followSkeletonFlip && SkeletonRenderer.Skeleton.FlipX)
            {
                scale.x = -scale.x;
            }
            transform.localScale = scale;
        }
    }
}
