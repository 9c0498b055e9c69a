using System;
using System.Collections.Generic;
using UnityEngine;

namespace DALRARA.SwitchBlade.Util
{
	public class PoolingService : MonoBehaviour
	{
		private sealed class PoolKey : IEquatable<PoolKey>
		{
			private readonly Delegate factory;
			private readonly object poolId;

			public PoolKey(Delegate factory, object poolId)
			{
				this.factory = factory;
				this.poolId = poolId;
			}

			public bool Equals(PoolKey other)
			{
				return other != null && Equals (factory, other.factory) && Equals (poolId, other.poolId);
			}

			public override bool Equals(object obj)
			{
				return Equals (obj as PoolKey);
			}

			public override int GetHashCode()
			{
				int hash = factory.Method.GetHashCode ();
				if (factory.Target != null)
				{
					hash = hash * 31 + factory.Target.GetHashCode ();
				}
				if (poolId != null)
				{
					hash = hash * 31 + poolId.GetHashCode ();
				}
				return hash;
			}
		}

		private Dictionary<PoolKey, List<Component>> available = new Dictionary<PoolKey, List<Component>> ();
		private Dictionary<Component, PoolKey> origins = new Dictionary<Component, PoolKey> ();

		public void Warm<T>(Func<T> create, int count = 1, object poolId = null) where T : Component
		{
			PoolKey key = new PoolKey (create, poolId);
			List<Component> pooled = GetAvailable (key);
			RemoveDestroyed (pooled);
			while (pooled.Count < count)
			{
				T created = Create (create, key);
				if (created == null)
				{
					return;
				}
				Store (created, pooled);
			}
		}

		public T Claim<T>(Func<T> create, Transform parent) where T : Component
		{
			T claimed = Take (create, null);
			claimed.transform.SetParent (parent, false);
			claimed.gameObject.SetActive (true);
			return claimed;
		}

		public T Claim<T>(Func<T> create, Transform parent, Vector3 localPosition, object poolId = null) where T : Component
		{
			T claimed = Take (create, poolId);
			claimed.transform.SetParent (parent, false);
			claimed.transform.localPosition = localPosition;
			claimed.gameObject.SetActive (true);
			return claimed;
		}

		public T Claim<T>(Func<T> create, Vector3 position, object poolId = null) where T : Component
		{
			return Claim (create, null, position, poolId);
		}

		public void Release<T>(T toRelease, object poolId = null) where T : Component
		{
			if (toRelease == null)
			{
				return;
			}

			PoolKey key;
			if (!origins.TryGetValue (toRelease, out key))
			{
				Destroy (toRelease.gameObject);
				return;
			}

			List<Component> pooled = GetAvailable (key);
			if (!pooled.Contains (toRelease))
			{
				Store (toRelease, pooled);
			}
		}

		private T Take<T>(Func<T> create, object poolId) where T : Component
		{
			PoolKey key = new PoolKey (create, poolId);
			List<Component> pooled = GetAvailable (key);
			RemoveDestroyed (pooled);
			if (pooled.Count > 0)
			{
				Component taken = pooled [pooled.Count - 1];
				pooled.RemoveAt (pooled.Count - 1);
				return (T)taken;
			}
			return Create (create, key);
		}

		private T Create<T>(Func<T> create, PoolKey key) where T : Component
		{
			T created = create ();
			if (created != null)
			{
				origins [created] = key;
			}
			return created;
		}

		private void Store(Component toStore, List<Component> pooled)
		{
			toStore.gameObject.SetActive (false);
			toStore.transform.SetParent (transform, false);
			pooled.Add (toStore);
		}

		private List<Component> GetAvailable(PoolKey key)
		{
			List<Component> pooled;
			if (!available.TryGetValue (key, out pooled))
			{
				pooled = new List<Component> ();
				available [key] = pooled;
			}
			return pooled;
		}

		private void RemoveDestroyed(List<Component> pooled)
		{
			for (int i = pooled.Count - 1; i >= 0; i--)
			{
				if (pooled [i] == null)
				{
					origins.Remove (pooled [i]);
					pooled.RemoveAt (i);
				}
			}
		}
	}
}
