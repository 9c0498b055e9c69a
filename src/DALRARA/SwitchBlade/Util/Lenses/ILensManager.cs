using System;
using System.Collections.Generic;

namespace DALRARA.SwitchBlade.Util.Lenses
{
	public interface ILensManager
	{
		IList<ILens> Lenses { get; }

		event Action OnLensesChanged;

		IDisposable BatchUpdates ();
	}

	public interface ILensManager<T> where T : ILens
	{
		IList<T> TypedLenses { get; }
	}

	public interface ILensManagerWithDataType<TData>
	{
		IList<ILens<TData>> Lenses { get; }
	}

	public interface ILensFactory<T>
	{
		T CreateLens ();
	}
}
