using System;
using System.Collections.Generic;
using UnityEngine;
using DALRARA.SwitchBlade.Util.Promise;

namespace DALRARA.SwitchBlade.Util
{
	public abstract class PhysicsZoneHandlerBase<TCollider, TCollision, T> : MonoBehaviour
		where TCollider : Component
		where T : class
	{
		private class Contact
		{
			public T Object;
			public Deferred Promise;
		}

		private readonly Dictionary<TCollider, Contact> contacts = new Dictionary<TCollider, Contact> ();

		public event Action<PhysicsZoneHandlerEventInfo<T>> ObjectEntered;

		public event Action<T> ObjectExited;

		protected abstract T ObjectForCollider (TCollider t);

		protected abstract bool ShouldTerminateContact (TCollider t1, TCollider t2);

		protected void Entered (TCollider other, TCollision collision)
		{
			if (other == null || contacts.ContainsKey (other))
			{
				return;
			}

			T obj = ObjectForCollider (other);
			if (obj == null)
			{
				return;
			}

			Contact contact = new Contact { Object = obj, Promise = new Deferred () };
			contacts.Add (other, contact);
			if (ObjectEntered != null)
			{
				ObjectEntered (new PhysicsZoneHandlerEventInfo<T> (obj, contact.Promise));
			}
		}

		protected void Exited (TCollider other)
		{
			Contact contact;
			if (ReferenceEquals (other, null) || !contacts.TryGetValue (other, out contact))
			{
				return;
			}

			contacts.Remove (other);
			contact.Promise.Resolve ();
			if (ObjectExited != null)
			{
				ObjectExited (contact.Object);
			}
		}

		private void Update ()
		{
			if (contacts.Count == 0)
			{
				return;
			}

			TCollider own = GetComponent<TCollider> ();
			foreach (KeyValuePair<TCollider, Contact> pair in new List<KeyValuePair<TCollider, Contact>> (contacts))
			{
				if (pair.Key == null)
				{
					contacts.Remove (pair.Key);
					pair.Value.Promise.Reject (new ObjectDestroyedException ());
				}
				else if (ShouldTerminateContact (own, pair.Key))
				{
					Exited (pair.Key);
				}
			}
		}

		private void OnDisable ()
		{
			foreach (TCollider other in new List<TCollider> (contacts.Keys))
			{
				Exited (other);
			}
		}
	}
}
