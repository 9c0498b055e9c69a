using UnityEngine;

namespace DALRARA.SwitchBlade.Util
{
	public abstract class PhysicsZoneHandlerBase<TCollider, TCollision, T> : MonoBehaviour
		where TCollider : Component
		where T : class
	{
		protected abstract T ObjectForCollider (TCollider t);

		protected abstract bool ShouldTerminateContact (TCollider t1, TCollider t2);

		protected void Entered (TCollider other, TCollision collision)
		{
		}

		protected void Exited (TCollider other)
		{
		}
	}
}
