// Stand-in for UnityEngine.EventSystems.PointerEventData: one pointer's state as the input module hands it to the handlers.
namespace UnityEngine.EventSystems
{
	public class PointerEventData : BaseEventData
	{
		public enum InputButton
		{
			Left = 0,

		}

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public InputButton button { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public int clickCount { get; set; }
		public bool dragging { get; set; }
		// Unity takes these from the raycaster that hit the object; here whoever sends the event fills them in.
		public Camera enterEventCamera { get; set; }
		public Camera pressEventCamera { get; set; }
	}
}
