/*
 * Shared state for segments. It keeps a QueueSegmentInfo and serves CheckPoint, Disposable and
 * Priority from it through overridable properties. It also seeds the IsInterruptable observable
 * from the info's Interruptable flag and holds a visual that stays null until SetVisual is called.
 */
using UnityEngine;

public class BaseSegment
{
	public QueueSegmentVisualInstance queueSegmentVisualInstance;
	private QueueSegmentInfo queueSegmentInfo;

	public BaseSegment(QueueSegmentInfo queueSegmentInfo)
	{
		this.queueSegmentInfo = queueSegmentInfo;
        observableInterruptable.UpdateValue(queueSegmentInfo.Interruptable);
    }

	public void SetVisual(QueueSegmentVisual sprite)
	{
		queueSegmentVisualInstance = new QueueSegmentVisualInstance ( sprite );
	}

	public QueueSegmentVisualInstance QueueSegmentVisualization
	{
		get
		{
			return queueSegmentVisualInstance;
		}
	}

	public virtual bool CheckPoint
	{
		get
		{
			return queueSegmentInfo.CheckPoint;
		}
	}

	public virtual bool Disposable
	{
		get
		{
			return queueSegmentInfo.Disposable;
		}
	}

	public virtual int Priority
	{
		get
		{
			return queueSegmentInfo.Priority;
		}
	}

	/// <summary>
	/// Initialised before the constructor body runs, so the constructor and subclasses can update
	/// it.
	/// </summary>
	protected DALRARA.SwitchBlade.Util.ObservableStruct<bool> observableInterruptable = new DALRARA.SwitchBlade.Util.ObservableStruct<bool>(false);
	public virtual DALRARA.SwitchBlade.Util.IObservableValue<bool> IsInterruptable
	{
		get { return observableInterruptable; }
	}

}
