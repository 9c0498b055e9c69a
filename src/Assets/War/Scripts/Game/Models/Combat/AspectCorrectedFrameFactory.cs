/*
 * Declares a Zenject factory type that produces a RectTransform from a given RectTransform, with
 * no logic of its own.
 */
using UnityEngine;
using Zenject;

public class AspectCorrectedFrameFactory : Factory<RectTransform, RectTransform>
{
}
