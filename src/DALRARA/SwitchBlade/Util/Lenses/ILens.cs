using System;

namespace DALRARA.SwitchBlade.Util.Lenses
{
	public interface ILens
	{
		void Finish ();

		bool IsFinished { get; }

		void Always (Action a);
	}

	public interface ILens<out T> : ILens
	{
		T Data { get; }
	}

	public interface IDestructibleLens : ILens
	{
	}

	public interface IMutableDestructibleLens<T> : ILens<T>, IDestructibleLens
	{
		void SetData (T data);
	}
}
