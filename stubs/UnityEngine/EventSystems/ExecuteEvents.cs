// Stand-in for UnityEngine.EventSystems.ExecuteEvents: sends an event to the handler components of an object or of its nearest handling parent.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get; } = (h, d) => h.OnInitializePotentialDrag(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, d) => h.OnBeginDrag(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, d) => h.OnEndDrag(ValidateEventData<PointerEventData>(d));

		public static T ValidateEventData<T>(BaseEventData data) where T : class
		{
			T result = data as T;
			if (result == null)
				throw new System.ArgumentException("Invalid type: " + data.GetType() + " passed to event expecting " + typeof(T));
			return result;
		}

		// Handlers are the components of type T on an active object whose behaviour (if it is one) is enabled.
		private static List<T> GetHandlers<T>(GameObject go) where T : IEventSystemHandler
		{
			List<T> handlers = new List<T>();
			if (go == null || !go.activeInHierarchy)
				return handlers;
			foreach (Component component in go.GetComponents<Component>()) {
				if (!(component is T))
					continue;
				Behaviour behaviour = component as Behaviour;
				if (behaviour != null && !behaviour.isActiveAndEnabled)
					continue;
				handlers.Add((T)(object)component);
			}
			return handlers;
		}

		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			List<T> handlers = GetHandlers<T>(target);
			foreach (T handler in handlers) {
				// A handler run earlier may have destroyed or disabled this one.
				Behaviour behaviour = handler as Behaviour;
				if (behaviour != null && !behaviour.isActiveAndEnabled)
					continue;
				if ((handler as Object) == null)
					continue;
				// An exception thrown by a handler leaves Execute here, and the remaining handlers
				// are not called. Unity instead catches the exception around each handler call,
				// logs it with Debug.LogException and goes on to the next handler.
				functor(handler, eventData);
			}
			return handlers.Count > 0;
		}

		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			GameObject handler = GetEventHandler<T>(root);
			if (handler == null)
				return null;
			Execute(handler, eventData, callbackFunction);
			return handler;
		}

		public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
		{
			return GetHandlers<T>(go).Count > 0;
		}

		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			if (root == null)
				return null;
			Transform t = root.transform;
			while (t != null) {
				if (CanHandleEvent<T>(t.gameObject))
					return t.gameObject;
				t = t.parent;
			}
			return null;
		}
	}
}
