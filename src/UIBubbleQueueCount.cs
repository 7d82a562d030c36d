/*
 * Shows a bubble queue count on a text mesh and replays an animation on each update.
 */
using TMPro;
using UnityEngine;

public class UIBubbleQueueCount:MonoBehaviour{
	[SerializeField]
	Animation _animation;
	[SerializeField]
	TextMeshPro _queueCountText;

	public void UpdateCount(int count){
		_queueCountText.text=count.ToString();
		_animation.Play();

	}
}
