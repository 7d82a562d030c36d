using UnityEngine;
using System.Collections.Generic;


public class VelocityRecorder {
	#region Public variables
	public enum SwipeType {
		None,
		Left,
		Right,
		Up,
		Down,
	}

	public SwipeType m_swipeType {
		get;
		private set;
	}
	public float m_velocity {
		get;
		private set;
	}

	#endregion

	#region Private variables
	public struct Data {
		public Vector2 delta;
		public float clickTime;
	}

	private List<Data> m_dataList = new List<Data>(3);
	#endregion


	#region Public methods

	public void StartRecord() {
		m_dataList.Clear();
		m_swipeType = SwipeType.None;
		m_velocity = 0;
	}

	public void AddData(Vector2 delta, float clickTime) {
		m_dataList.Add(new Data() { delta = delta, clickTime = clickTime });
		if (m_dataList.Count >= 3) {
			m_dataList.RemoveAt(0);
		}
	}

	public void StopRecord() {
		float lastClickTime = 0.0f;
		float clickTimeDeviation = 0.5f;
		float timeBalance = -1;
		Vector2 deltaTotal = Vector2.zero;
		for (int i = m_dataList.Count - 1; i >= 0; i--) {
			Data data = m_dataList[i];
			if (timeBalance == -1) {
				timeBalance = data.clickTime;
			}
			float deltaDeviation = timeBalance - data.clickTime;
			if (lastClickTime + deltaDeviation >= clickTimeDeviation) {
				break;
			}
			else {
				timeBalance = data.clickTime;
				lastClickTime += deltaDeviation;
				deltaTotal += data.delta;
			}
		}
		// get average velocity
		if (lastClickTime != 0) {
			Vector2 direction = deltaTotal.normalized;
			float val = Vector2.Dot(direction, Vector2.right);
			if (val >= 0.5f) {
				m_swipeType = SwipeType.Right;
#if UNITY_EDITOR
				Debug.Log("Right " + val);
#endif
			}
			else {
				val = Vector2.Dot(direction, Vector2.left);
				if (val >= 0.5f) {
					m_swipeType = SwipeType.Left;
#if UNITY_EDITOR
					Debug.Log("Left " + val);
#endif
				}
				else {
					val = Vector2.Dot(direction, Vector2.up);
					if (val >= 0.5f) {
						m_swipeType = SwipeType.Up;
#if UNITY_EDITOR
						Debug.Log("Up " + val);
#endif
					}
					else {
						m_swipeType = SwipeType.Down;
#if UNITY_EDITOR
						Debug.Log("Down " + val);
#endif
					}
				}
			}
			m_velocity = deltaTotal.magnitude / lastClickTime;
#if UNITY_EDITOR
			Debug.Log("velocity: " + m_velocity);
#endif
		}
	}
	#endregion

	#region Private methods
	#endregion


	#region Disposes
	#endregion

}
