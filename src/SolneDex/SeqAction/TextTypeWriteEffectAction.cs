using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.SeqAction
{
	public class TextTypeWriteEffectAction : BaseSequenceAction
	{
		public Text m_text;
		//每秒出现的字母
		public float m_speed;
		public string m_content;
		
		//internal
		private int _curIndex = 0;
		
		protected override void OnStart ()
		{
			m_text.enabled = true;
			m_text.text = string.Empty;
			_curIndex = 0;
			base.OnStart ();
		}
		
		protected override void OnUpdate (float dt)
		{
			// One character is appended per frame. A 12-character content fills in 12 frames and
			// completes on the 13th.
			if (_curIndex < m_content.Length)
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
