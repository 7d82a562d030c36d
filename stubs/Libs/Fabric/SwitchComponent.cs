// Stands in for Fabric's SwitchComponent: plays the one child component selected by name.
using UnityEngine;

namespace Fabric
{
    public class SwitchComponent : Component
    {
        public Component _selectedComponent;

        // Switching while playing moves the sound to the newly selected child.
        internal void SetSwitch(string childName)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i).GetComponent<Component>();
                if (child == null || child.name != childName) continue;
                if (IsPlaying() && _selectedComponent != child)
                {
                    if (_selectedComponent != null) _selectedComponent.Halt();
                    child.Play();
                }
                _selectedComponent = child;
                return;
            }
            Debug.Log("[audio] " + name + " has no child " + childName);
        }

        internal override string Play()
        {
            base.Play();
            if (_selectedComponent == null) return string.Empty;
            _selectedComponent.Play();
            return _selectedComponent.name;
        }

        internal override void Halt()
        {
            base.Halt();
            if (_selectedComponent != null) _selectedComponent.Halt();
        }
    }
}
