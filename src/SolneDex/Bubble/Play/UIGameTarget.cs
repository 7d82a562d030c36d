/*
 * Shows the level target's icon and a current/maximum collection count. When the setup event
 * fires, it picks an icon by target type. Only on the first setup does it subscribe to the
 * target's count-change events, and each of those events redraws the text and replays the
 * animation. RefreshUI reads the counts from a cached lookup of BaseGameTarget, not from the
 * target passed to the setup handler.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.Play{
	public class UIGameTarget: MonoBehaviour{
		[SerializeField]
		Image _gameTypeIcon;
		[SerializeField]
		TextMeshProUGUI _text;
		[SerializeField]
		Animation _animation;
		public Sprite gameTypeSpriteSave;
		public Sprite gameTypeSpriteHit;
		public Sprite gameTypeSpriteWheel;
		public Sprite gameTypeSpriteClassic;
		bool isEventRegiest;

		void Start(){
			GameEvent.m_onGameTargetSetupEvent+=OnGameTargetSetup;
		}

		void OnDestroy(){
			GameEvent.m_onGameTargetSetupEvent-=OnGameTargetSetup;
		}

		void OnGameTargetSetup(BaseGameTarget gameTarget){
			SetupIcon(gameTarget);
			// The flag stops a second subscription, so a later setup only changes the icon.
			if (isEventRegiest) return;
			isEventRegiest=true;
			gameTarget.m_onCurCollectionCountChangeEvent+=OnCurCollectionCountChange;
			gameTarget.m_onMaxCollectionCountChangeEvent+=OnMaxCollectionCountChange;
		}


		void OnMaxCollectionCountChange(int count){
			RefreshUI();
		}

		void OnCurCollectionCountChange(int count){
			RefreshUI();
		}

		void SetupIcon(BaseGameTarget target){
			// Target types not listed here keep the previous icon.
			switch (target.m_type){
				case TargetType.Collection:
				_gameTypeIcon.sprite=gameTypeSpriteClassic;
				break;
				case TargetType.DestroyDevil:
				_gameTypeIcon.sprite=gameTypeSpriteHit;
				break;
				case TargetType.SaveAnimal:
				_gameTypeIcon.sprite=gameTypeSpriteSave;
				break;
				case TargetType.SaveGhost:
				_gameTypeIcon.sprite=gameTypeSpriteWheel;
				break;
			}
		}

		public void RefreshUI(){
			var target=this.FindObjectOfTypeInCache<BaseGameTarget>();
			_text.text=string.Format("{0}/{1}",target.m_curCollectionCount,target.m_maxCollectionCount);
			_animation.Play();
		}

		public Vector3 GetTargetPosition(){
			var pos=_gameTypeIcon.transform.position;
			pos.z-=1;
			return pos;
		}
	}
}
