using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.SeqAction
{
	public class TextTypeWriteEffectAction : BaseSequenceAction
	{
		public Text m_text;
		//每秒出现的字母
		public float m_speed = 30;
		public string m_content;
		
		//internal
		private int _curIndex = 0;
		private float _time = 0;
		
		protected override void OnStart ()
		{
			m_text.enabled = true;
			m_text.text = string.Empty;
			_curIndex = 0;
			_time = 0;
			base.OnStart ();
		}
		
		protected override void OnUpdate (float dt)
		{
			// m_speed characters are appended per second. At 30 a 12-character content fills in
			// 0.4 seconds and completes on the next frame.
			_time += dt;
			if (_curIndex < m_content.Length)
				while (_curIndex < m_content.Length && _curIndex < _time * m_speed)
					m_text.text += m_content [_curIndex++];
			else
				m_isComplete = true;
		}
		
		protected override void OnComplete ()
		{
			// The full content is set here, so a skip or timeout still shows the whole text.
			m_text.text = m_content;
			base.OnComplete ();
		}
	}
}
