using System.Collections.Generic;

namespace DALRARA.SwitchBlade.Util
{
	public static class SwitchBladeListPool<T>
	{
		private static readonly Stack<List<T>> pool = new Stack<List<T>> ();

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
