using UnityEngine;
using Zenject;

namespace DALRARA.SwitchBlade
{
	public static class SwitchBladeControlExtensions
	{
		public static void InitializeChildren(this GameObject o, bool includeInactive = true)
		{
			if (!o)
			{
				return;
			}

			IInitializableBehaviour[] behaviours = o.GetComponentsInChildren<IInitializableBehaviour> (includeInactive);
			for (int i = 0; i < behaviours.Length; i++)
			{
				behaviours [i].Initialize ();
			}
		}

		public static void ReinitializeChildren(this GameObject o)
		{
			if (!o)
			{
				return;
			}

			IInitializableBehaviour[] behaviours = o.GetComponentsInChildren<IInitializableBehaviour> (true);
			for (int i = 0; i < behaviours.Length; i++)
			{
				IInitializableBehaviour behaviour = behaviours [i];
				IReinitializableBehaviour reinitializable = behaviour as IReinitializableBehaviour;
				if (reinitializable != null && reinitializable.IsInitialized)
				{
					reinitializable.Reinitialize ();
				}
				else
				{
					behaviour.Initialize ();
				}
			}
		}

		public static void GameplayDestroy(this GameObject o)
		{
			if (!o)
			{
				return;
			}

			o.SetActive (false);
			Object.Destroy (o);
		}

		public static void InjectFields(this MonoBehaviour behaviour)
		{
			if (!behaviour)
			{
				return;
			}

			DiContainer container = FindContainer (behaviour.gameObject);
			if (container != null)
			{
				container.Inject (behaviour);
			}
		}

		private static DiContainer FindContainer(GameObject o)
		{
			GameObjectContext gameObjectContext = o.GetComponentInParent<GameObjectContext> ();
			if (gameObjectContext != null && gameObjectContext.Container != null)
			{
				return gameObjectContext.Container;
			}

			SceneContext[] sceneContexts = Object.FindObjectsOfType<SceneContext> ();
			for (int i = 0; i < sceneContexts.Length; i++)
			{
				if (sceneContexts [i].gameObject.scene == o.scene && sceneContexts [i].Container != null)
				{
					return sceneContexts [i].Container;
				}
			}
			return null;
		}
	}
}
