using System;
using System.Collections.Generic;

namespace DALRARA.SwitchBlade.Util.Lenses
{
	/// <summary>
	/// Untyped view of a lens manager: the lenses currently held, and when they change.
	/// </summary>
	public interface ILensManager
	{
		IList<ILens> Lenses { get; }

		event Action OnLensesChanged;

		/// <summary>
		/// Batches lens changes into one OnLensesChanged notification, sent once the returned disposable is disposed.
		/// </summary>
		IDisposable BatchUpdates ();
	}

	/// <summary>
	/// Typed view of a lens manager.
	/// </summary>
	public interface ILensManager<T> where T : ILens
	{
		IList<T> TypedLenses { get; }
	}

	/// <summary>
	/// A lens manager whose lenses carry data of a given type.
	/// </summary>
	public interface ILensManagerWithDataType<TData>
	{
		IList<ILens<TData>> Lenses { get; }
	}

	/// <summary>
	/// Creates lenses that the creator then holds.
	/// </summary>
	public interface ILensFactory<T>
	{
		T CreateLens ();
	}
}
