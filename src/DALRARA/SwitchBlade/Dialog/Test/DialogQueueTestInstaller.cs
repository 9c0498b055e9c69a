/*
 * Sets up dependency bindings for a dialog queue test scene. The queue is resolved from a
 * subcontainer built from Prefab, and pausing is handled by a TimeDilationManager on a new
 * GameObject. Speaker names are simply the portrait's character id. Portraits are plain UI Images
 * built from sprites listed in the inspector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade.Util;
using UnityEngine;
using Zenject;

namespace DALRARA.SwitchBlade.Dialog.Test
{
	public class DialogQueueTestInstaller : MonoInstaller<DialogQueueTestInstaller>
	{
		public GameObject Prefab;

		public List<DialogQueueTestPortrait> Portraits = new List<DialogQueueTestPortrait>();

		public override void InstallBindings()
		{
			Container.Bind<DialogQueue>()
				.FromSubContainerResolve()
				.ByNewPrefab(Prefab)
				.AsSingle();

			Container.Bind<IPauseGameService>()
				.To<TimeDilationManager>()
				.FromNewComponentOnNewGameObject()
				.AsSingle();

			Container.BindFactory<CharacterPortraitId, string, DialogNameDisplayer.NameFactory>()
				.FromMethod((cont, id) => id.CharacterId);

			Container.BindFactory<RectTransform, CharacterPortraitId, ICharacterPortrait,
					DialogPortraitDisplayer.ArtFactory>()
				.FromMethod((cont, rect, portrait) =>
				{
					// Matches the first entry whose PortraitId equals the character id, so later
					// duplicates are ignored. An unknown id yields no portrait.
					DialogQueueTestPortrait found = Portraits.FirstOrDefault(o => o.PortraitId == portrait.CharacterId);
					if (found == null)
						return null;

					GameObject gameObject = new GameObject();

					var image = gameObject.AddComponent<UnityEngine.UI.Image>();
					image.preserveAspect = true;
					image.sprite = found.Sprite;

					DialogQueueTestCharacterPortrait test = new DialogQueueTestCharacterPortrait();
					test.Image = image;
					test.ChangeOrientation(portrait.OrientedRight);

					// Passing false keeps the new object's local position, rotation and scale
					// instead of preserving its world placement.
					gameObject.transform.SetParent(rect, false);
					
					return test;
				});
		}

		public class DialogQueueTestCharacterPortrait : ICharacterPortrait
		{
			public UnityEngine.UI.Image Image;

			public void ChangeOrientation(bool orientedRight)
			{
				// A negative x scale mirrors the sprite horizontally for right-facing portraits.
				Image.transform.localScale = new Vector3(orientedRight ? -1 : 1, 1, 1);
			}

			public void Finish()
			{
				// Destroys the GameObject the factory created for this portrait.
				UnityEngine.Object.Destroy(Image.gameObject);
			}
		}

		[Serializable]
		public class DialogQueueTestPortrait
		{
			public string PortraitId;
			public Sprite Sprite;
		}
	}
}
