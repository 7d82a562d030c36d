/*
 * Shows a score that counts toward the latest value instead of jumping to it. SetScore stores the
 * target and either starts the counting coroutine or writes the value at once. The isPlaying flag
 * keeps the coroutine to a single instance.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
	public class UIScore : MonoBehaviour
	{
		[SerializeField] TextMeshProUGUI scoreText;
		[SerializeField] Animation _animation;

		int _score;
		int _curDisplayScore;
		int _curSpeed;
		bool isPlaying;

		public int Score {
			get{ 
				return _score;
			}
		}

		public void SetScore(int score, bool anim = true){
			_score = score;
			if (anim) {
				_animation.Play ();
				PlayScoreAnim ();
			} else {
				_curDisplayScore = _score;
				scoreText.text = _curDisplayScore.ToString ();
			}
		}

		// Use this for initialization
		void Start ()
		{
			isPlaying = false;
			SetScore (0, false);
		}

		void PlayScoreAnim ()
		{
			UpdateSpeed ();
			if (isPlaying)
				return;
			isPlaying = true;
			StartCoroutine (ShowScoreAnim ());
		}

		void UpdateSpeed ()
		{
			// Speed is the remaining gap per second, at least 100, so a gap of 350 takes about one
			// second. While the count is running, the speed can only grow.
			var diff = _score - _curDisplayScore;
			var next = Mathf.Abs (diff);
			next = Mathf.Max (next, 100);
			if (isPlaying) {
				if (next > _curSpeed) {
					_curSpeed = next;
				}
			} else {
				_curSpeed = next;
			}
		}

		IEnumerator ShowScoreAnim ()
		{
			isPlaying = true;
			while (_curDisplayScore != _score) {
				if (Time.timeScale == 0) {
					yield return null;
				}
				var deltaRemain = _score - _curDisplayScore;
				var delta = (int)(_curSpeed * Time.deltaTime * Mathf.Sign (deltaRemain));
				// Snaps to the target when the step would overshoot or truncate to zero, so the
				// loop reaches the score and ends.
				if (Mathf.Abs (deltaRemain) <= Mathf.Abs (delta) || delta == 0) {
					delta = deltaRemain;
				}
				_curDisplayScore += delta;
				scoreText.text = _curDisplayScore.ToString ();
				yield return null;
			}
			isPlaying = false;
		}
	}
}
