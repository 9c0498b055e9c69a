using UnityEngine;
using UnityEngine.EventSystems;

namespace DALRARA.SwitchBlade.Util
{
	public interface IScrollAgentInputHandler
	{
		void OnAgentInitializePotentialDrag (PointerEventData eventData);
		void OnAgentBeginDrag (PointerEventData eventData);
		void OnAgentDrag (PointerEventData eventData);
		void OnAgentEndDrag (PointerEventData eventData);
		void OnAgentPointerDown (PointerEventData eventData);
		void OnAgentPointerUp (PointerEventData eventData);
	}

	public interface IPaginationService
	{
		Rect? PaginatedBounds { get; }
	}

	public struct ScrollAgentTimestamp
	{
		public int FrameCount;
		public float UnscaledTime;
	}

	public enum ScrollAgentClickResultType
	{
		PointerDown,
		PointerClick
	}
}
