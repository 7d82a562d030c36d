using SolneDex.Bubble.Audio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace SolneDex.UI.InOut
{
    /// <summary>
    /// Clickable UI object: a tap plays the button sound and raises m_onClickEvent.
    /// </summary>
    public class UIButton : MonoBehaviour, IPointerClickHandler
    {
        public UnityEvent m_onClickEvent = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            m_onClickEvent.Invoke();
        }
    }
}
