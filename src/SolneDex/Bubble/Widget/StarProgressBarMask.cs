/*
 * Wraps an Image whose fill amount acts as a progress bar's fill; Value reads and writes that
 * amount directly.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.Widget
{
	public class StarProgressBarMask : MonoBehaviour
	{
		public float Value{ 
			get{ 
				return maskImage.fillAmount;
			} 
			set{ 
				maskImage.fillAmount = value;
			} 
		}

		public Image maskImage{
			get { return _maskImage; }
		}

		[SerializeField]
		private Image _maskImage;
	}
}
