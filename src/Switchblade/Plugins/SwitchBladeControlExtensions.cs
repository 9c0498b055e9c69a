using UnityEngine;
using Zenject;

namespace DALRARA.SwitchBlade
{
	/// <summary>
	/// Provides the gameplay-side control extensions for gameobjects and behaviours: initialization, injection and destruction.
	/// </summary>
	public static class SwitchBladeControlExtensions
	{
		/// <summary>
		/// Initializes every initializable behaviour on the gameobject and its children.
		/// </summary>
		/// <param name="o">The root gameobject.</param>
		/// <param name="includeInactive">Whether behaviours on inactive children are initialized too (needed before activating an inactive object).</param>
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

		/// <summary>
		/// Readies a reused (pooled) gameobject for another use: reinitializable behaviours that were already initialized
		/// reset their state, and any behaviour not yet initialized is initialized.
		/// </summary>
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

		/// <summary>
		/// Removes a gameobject from play: it is deactivated at once (so gameplay no longer sees it this frame) and destroyed at the end of the frame.
		/// </summary>
		public static void GameplayDestroy(this GameObject o)
		{
			if (!o)
			{
				return;
			}

			o.SetActive (false);
			Object.Destroy (o);
		}

		/// <summary>
		/// Injects the behaviour's [SwitchBladeInject] members from the container of the context it lives in:
		/// its GameObjectContext, else its scene's SceneContext.
		/// </summary>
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
