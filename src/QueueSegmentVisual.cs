/*
 * Pairs a serializable sprite holder with an instance type that gives it a Guid. The Guid is
 * either newly generated or supplied by the caller, so two instances of one visual stay
 * distinguishable.
 */
using UnityEngine;
using System;

[Serializable]
public class QueueSegmentVisual
{
  [SerializeField] private Sprite sprite;

  public Sprite Sprite { get { return sprite; } set{ sprite = value; } }
}

public class QueueSegmentVisualInstance
{
  public QueueSegmentVisualInstance(QueueSegmentVisual queueSegmentVisual)
  {
    Guid = Guid.NewGuid();
    QueueSegmentVisual = queueSegmentVisual;
  }

  /// <summary>
  /// Keeps a caller-supplied identifier instead of generating a new one.
  /// </summary>
  public QueueSegmentVisualInstance(QueueSegmentVisual queueSegmentVisual, Guid guid)
  {
    this.Guid = guid;
    QueueSegmentVisual = queueSegmentVisual;
  }

  public QueueSegmentVisual QueueSegmentVisual { get; private set; }
  public Guid Guid { get; private set; }
}
