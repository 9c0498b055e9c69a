using System;

namespace DALRARA.SwitchBlade.Util.Lenses
{
	/// <summary>
	/// A request held against some system; the system honours it until the lens is finished.
	/// </summary>
	public interface ILens
	{
		/// <summary>
		/// Releases the lens and marks it as non-pending.
		/// </summary>
		void Finish ();

		/// <summary>
		/// Gets a value indicating whether this lens is finished.
		/// </summary>
		bool IsFinished { get; }

		/// <summary>
		/// Invokes the callback once the lens is finished (immediately if it already is).
		/// </summary>
		void Always (Action a);
	}

	/// <summary>
	/// A lens that carries a piece of data for its system.
	/// </summary>
	public interface ILens<out T> : ILens
	{
		T Data { get; }
	}

	/// <summary>
	/// A lens whose lifetime is owned by the holder, who destroys it by finishing it.
	/// </summary>
	public interface IDestructibleLens : ILens
	{
	}

	/// <summary>
	/// A destructible lens whose data can be changed while it is held.
	/// </summary>
	public interface IMutableDestructibleLens<T> : ILens<T>, IDestructibleLens
	{
		void SetData (T data);
	}
}
