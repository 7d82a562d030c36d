// Stand-in for UnityEngine.UI.Selectable: the interactable state of a control, also switched off by a non-interactable CanvasGroup above it.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		[SerializeField] private bool m_Interactable = true;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

		public virtual bool IsInteractable()
		{
			return m_Interactable && GroupsAllowInteraction();
		}

		// Enabled canvas groups from this object up: any non-interactable one blocks, one that ignores its parents ends the walk.
		private bool GroupsAllowInteraction()
		{
			for (Transform t = transform; t != null; t = t.parent) {
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group == null || !group.enabled)
					continue;
				if (!group.interactable)
					return false;
				if (group.ignoreParentGroups)
					break;
			}
			return true;
		}
	}
}
