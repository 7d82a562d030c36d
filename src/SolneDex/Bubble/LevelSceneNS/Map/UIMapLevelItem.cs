/*
 * Holds the renderers and sprites of one level marker on the map and reports clicks on it: the
 * EventSystem calls OnPointerClick, which raises m_onClickedEvent with this item as the argument.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using TMPro;

namespace SolneDex.Bubble.LevelSceneNS.Map
{
    public class UIMapLevelItem : MonoBehaviour,  IPointerClickHandler
    {
        public CircleCollider2D m_collider;
        public SpriteRenderer m_spriteRenderer;
        public Sprite m_spriteLocked;
        public Sprite m_spriteUnlock;
        public Sprite m_spriteStar;
        public TextMeshPro m_levelNameRenderer;
        public MapLevelItem m_mapLevelItem;

        public GameObject m_starContainer;
        public SpriteRenderer m_starRendererLeft;
        public SpriteRenderer m_starRendererMiddle;
        public SpriteRenderer m_starRendererRight;

        public event Action<UIMapLevelItem> m_onClickedEvent;

        public Transform _cacheTr;

        public Transform m_cacheTr
        {
            get
            {
                // Caches the transform on first access; a value assigned in the inspector is kept.
                if (_cacheTr == null)
                {
                    _cacheTr = transform;
                }
                return _cacheTr;
            }
        }

        public void Init()
        {
            // Drops every subscriber, so an item being reused must be subscribed to again after
            // this call.
            m_onClickedEvent = null;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Debug.Log("Click");
            if (m_onClickedEvent != null)
            {
                m_onClickedEvent(this);
            }
        }
    }
}
