/*
 * Puts a weapon Sprite on a Spine skeleton when play starts. It takes the SkeletonAnimation on the
 * same GameObject and works on an unshared copy of its skin. It builds a region attachment from
 * the sprite, adds it to that skin under weaponName in weaponSlot, then makes it the slot's active
 * attachment.
 */
using Spine;
using Spine.Unity;
using Spine.Unity.Modules.AttachmentTools;
using UnityEngine;

public class CharacterSpineTest : MonoBehaviour {
  [SerializeField] private SkeletonAnimation equiper;

  [Header("From Sprite")]
  public Sprite weapon;
  [SpineSlot]
  public string weaponSlot;
  public string weaponName = "weapon";

  public void Start() {
    var skeletonAnimation = GetComponent<SkeletonAnimation>();
    var skeleton = skeletonAnimation.Skeleton;
    var skin = skeleton.UnshareSkin(true, false, skeletonAnimation.AnimationState);
    RegionAttachment attachment = weapon.ToRegionAttachmentPMAClone(Shader.Find("Spine/Skeleton"));
    attachment.SetScale(1.5f,1.5f);
    // UpdateOffset recomputes the attachment's vertex offsets; without it the 1.5 scale set just
    // above would not reach the drawn quad.
    attachment.UpdateOffset();
    int index = skeleton.FindSlotIndex(weaponSlot);
    // The skin keys attachments by slot index and name, so the lookup by slot name above must
    // resolve to the same slot SetAttachment uses next.
    skin.AddAttachment(index, weaponName, attachment);
    skeleton.SetAttachment(weaponSlot, weaponName);
  }
}
