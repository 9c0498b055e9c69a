/*
 * Shared UI layout values held as static fields: a 1080 by 1920 portrait reference resolution,
 * 40-unit margins, offsets, a base depth and a currency animation speed.
 */
using UnityEngine;

public static class UserInterfaceConstants
{
	public static Vector2 ReferenceResolution = new Vector2(1080, 1920);
	public static Vector4 BasicMargins = new Vector4(40, -40, 40, -40);
	public static float BackButtonXOffset = 100.0f;
	public static float GameHUDTopMargin = 275.0f;
	public static float NavOverlayBaseMargin = 201.0f;
	public static float NavOverlayWholeMargin = 366.0f;
	public static float BaseDepth = 499f;
	public static float CurrencyAnimationSpeed = 1.5f;
}
