/*
 * One star marker on a progress bar. It holds its serialized index, the score threshold it needs
 * and its 0..1 position along the bar. It also keeps a reached flag that is separate from the
 * toggle showing its image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.Widget
{
	public class StarProgressBarStar : MonoBehaviour
	{
		public int index { 
			get { 
				return _index;
			}
		}

		public float position { get; set; }

		public float value { get; set; }

		public GameObject m_starGameObject {
			get { 
				return _starGameObject;
			}
		}

		public bool m_isReached { get; protected set; }



		public void SetStarImageOn (bool isOn)
		{
			imageToggle.isOn = isOn;
		}

		public void SetReached (bool r)
		{
			m_isReached = r;
		}

		public bool IsImageOn {
			get {
				return imageToggle.isOn;
			}
		}

		[SerializeField] private int _index;
		[SerializeField] private Toggle imageToggle;
		[SerializeField] private GameObject _starGameObject;
	}
}
