// Stand-in for UnityEngine.EventSystems.BaseEventData: event data with its event system and the "used" flag.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem)
		{
			this.eventSystem = eventSystem;
		}

		public EventSystem eventSystem { get; private set; }
	}
}
