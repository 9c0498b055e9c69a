using System.Collections.Generic;

namespace DALRARA.SwitchBlade.Util
{
	/// <summary>
	/// Hands out scratch lists so hot paths do not allocate. Release every claimed list when done with it.
	/// </summary>
	public static class SwitchBladeListPool<T>
	{
		private static readonly Stack<List<T>> pool = new Stack<List<T>> ();

		/// <summary>
		/// Gets an empty list from the pool, or a new one if the pool is empty.
		/// </summary>
		public static List<T> Claim()
		{
			lock (pool)
			{
				if (pool.Count > 0)
				{
					return pool.Pop ();
				}
			}
			return new List<T> ();
		}

		/// <summary>
		/// Clears the list and returns it to the pool.
		/// </summary>
		public static void Release(List<T> list)
		{
			if (list == null)
			{
				return;
			}
			list.Clear ();
			lock (pool)
			{
				if (!pool.Contains (list))
				{
					pool.Push (list);
				}
			}
		}
	}
}
