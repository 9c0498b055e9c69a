// Stand-in for Spine's skins, region attachments and the Unity attachment tools: attachments are kept by slot and name, nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Attachment
    {
        public Attachment(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class RegionAttachment : Attachment
    {
        public RegionAttachment(string name) : base(name)
        {
        }

        public float Width { get; set; }
        public float Height { get; set; }
        public float ScaleX { get; set; } = 1f;
        public float ScaleY { get; set; } = 1f;
        public float[] Offset { get; private set; } = new float[8];

        public void SetScale(float x, float y)
        {
            ScaleX = x;
            ScaleY = y;
        }

        public void UpdateOffset()
        {
            float halfWidth = Width * ScaleX / 2f;
            float halfHeight = Height * ScaleY / 2f;
            Offset = new[] { -halfWidth, -halfHeight, -halfWidth, halfHeight, halfWidth, halfHeight, halfWidth, -halfHeight };
        }
    }

    public class Skin
    {
        private readonly Dictionary<KeyValuePair<int, string>, Attachment> attachments = new Dictionary<KeyValuePair<int, string>, Attachment>();

        public Skin(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public void AddAttachment(int slotIndex, string name, Attachment attachment)
        {
            attachments[new KeyValuePair<int, string>(slotIndex, name)] = attachment;
        }

        public Attachment GetAttachment(int slotIndex, string name)
        {
            Attachment attachment;
            return attachments.TryGetValue(new KeyValuePair<int, string>(slotIndex, name), out attachment) ? attachment : null;
        }

        internal void CopyTo(Skin target)
        {
            foreach (KeyValuePair<KeyValuePair<int, string>, Attachment> pair in attachments)
            {
                target.attachments[pair.Key] = pair.Value;
            }
        }
    }
}

namespace Spine.Unity
{
    public class SpineSlotAttribute : PropertyAttribute
    {
    }
}

namespace Spine.Unity.Modules.AttachmentTools
{
    public static class AttachmentTools
    {
        public static Skin UnshareSkin(this Skeleton skeleton, bool includeDefaultSkin, bool unshareAttachments, AnimationState state = null)
        {
            Skin clone = new Skin(skeleton.Skin == null ? "cloned skin" : skeleton.Skin.Name + " clone");
            if (skeleton.Skin != null)
            {
                skeleton.Skin.CopyTo(clone);
            }
            skeleton.Skin = clone;
            return clone;
        }

        public static RegionAttachment ToRegionAttachmentPMAClone(this Sprite sprite, Shader shader)
        {
            return new RegionAttachment(sprite.name) { Width = sprite.rect.width / sprite.pixelsPerUnit, Height = sprite.rect.height / sprite.pixelsPerUnit };
        }
    }
}
