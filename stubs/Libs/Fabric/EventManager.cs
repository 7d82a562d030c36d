// Stands in for Fabric's EventManager: posts named events to the components answering them and logs each one.
using UnityEngine;

namespace Fabric
{
    public class EventManager
    {
        public static readonly EventManager Instance = new EventManager();

        public bool PostEvent(string eventName, GameObject parentGameObject)
        {
            return PostEvent(eventName, EventAction.PlaySound, null, parentGameObject);
        }

        public bool PostEvent(string eventName, EventAction eventAction, GameObject parentGameObject)
        {
            return PostEvent(eventName, eventAction, null, parentGameObject);
        }

        // Logs "[audio] <event> <action> <value>", then "(muted)" when nothing answering is audible, or
        // "(no component)" when nothing answers.
        public bool PostEvent(string eventName, EventAction eventAction, object parameter, GameObject parentGameObject)
        {
            string value = parameter != null ? parameter.ToString() : string.Empty;
            bool handled = false, audible = false;
            var manager = GetFabricManager.Instance();
            if (manager != null)
            {
                foreach (var c in manager.GetComponentsInChildren<Component>(true))
                {
                    if (c.EventName != eventName) continue;
                    handled = true;
                    if (eventAction == EventAction.SetSwitch)
                    {
                        var switchComponent = c as SwitchComponent;
                        if (switchComponent != null) switchComponent.SetSwitch(value);
                    }
                    else
                    {
                        string played = c.Play();
                        if (played.Length > 0) value = played;
                    }
                    audible |= c.IsAudible();
                }
            }
            string line = ("[audio] " + eventName + " " + eventAction + " " + value).TrimEnd();
            if (!handled) line += " (no component)";
            else if (!audible && eventAction == EventAction.PlaySound) line += " (muted)";
            Debug.Log(line);
            return handled;
        }
    }
}
