using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Dialog;
using DALRARA.SwitchBlade.Dialog.Test;
using DALRARA.SwitchBlade.LocalizationTools;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class RenroRiaDialogInstaller : MonoInstaller<RenroRiaDialogInstaller>
{
	public string NameCategory = "content";

	public override void InstallBindings()
	{
		Container.Bind<RenroRiaDialogService>().AsSingle();

		Container.BindFactory<CharacterPortraitId, string, DialogNameDisplayer.NameFactory>()
			.FromMethod((cont, id) => cont.Resolve<LocalizationService>().GetLocalizedString(cont.Resolve<RenroRiaScriptableDatabase>().GetCharacterBase(id.CharacterId).LocalizedID + "_name", NameCategory));

		Container.BindFactory<RectTransform, CharacterPortraitId, ICharacterPortrait, DialogPortraitDisplayer.ArtFactory>()
			.FromMethod((cont, parent, id) =>
			{
				var show = cont.TryResolve<ShowPortraitsInDialog>();
				if (show != null && !show.ShowPortraits)
					return null;
				var sprite = Resources.Load<Sprite>(cont.Resolve<RenroRiaScriptableDatabase>().GetCharacterBase(id.CharacterId).AvatarResourcePath);
				if (sprite == null)
					return null;
				var portraitObject = new GameObject(id.CharacterId);
				portraitObject.transform.SetParent(parent, false);
				var image = portraitObject.AddComponent<Image>();
				image.preserveAspect = true;
				image.sprite = sprite;
				parent.gameObject.SetActive(true);
				var portrait = new DialogQueueTestInstaller.DialogQueueTestCharacterPortrait { Image = image };
				portrait.ChangeOrientation(id.OrientedRight);
				return portrait;
			});
	}
}
