/*
 * Shows a full-screen menu background: the first show loads a JPEG from streaming assets into a
 * sprite, scales it to cover the canvas and enables the camera, while hiding fades the canvas
 * group out, frees the sprite and deactivates the canvas. The canvas's active flag doubles as the
 * shown state, so repeated show or hide calls are ignored.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class MainLogoUI : MonoBehaviour {

	public UnityEngine.UI.Image m_backgroundRenderer;
	public CanvasGroup m_canvasGroup;
	public Camera m_camera;
	public Canvas m_canvas;

	void Awake()
	{
		m_canvas.gameObject.SetActive(false);
		m_backgroundRenderer.sprite = null;
		m_backgroundRenderer.color = Color.white;
		m_camera.enabled = false;
	}

	public bool IsShow()
	{
		return m_canvas.gameObject.activeSelf;
	}

	public void ShowLogo()
	{
		if(m_canvas.gameObject.activeSelf)
		{
			return;
		}
		m_canvas.gameObject.SetActive(true);
		StartCoroutine(ShowCoroutine());

	}

	public void HideLogo()
	{
		if(!m_canvas.gameObject.activeSelf)
		{
			return;
		}
		// Stops an earlier fade without completing it, so only this fade's callback runs.
		m_canvasGroup.DOKill(false);

		m_canvasGroup.DOFade(0f, 0.3f)
			.OnComplete(delegate(){
					// Clearing the sprite makes the next ShowLogo load the image again, so this one
					// and its texture are destroyed.
					if(m_backgroundRenderer.sprite != null)
					{
						Destroy(m_backgroundRenderer.sprite.texture);
						Destroy(m_backgroundRenderer.sprite);
					}
					m_backgroundRenderer.sprite = null;
					m_canvas.gameObject.SetActive(false);
			});
	}

	void Layout()
	{
		var screenSize = m_canvas.GetComponent<RectTransform>().rect.size;
		
		m_backgroundRenderer.SetNativeSize();
		
		var boundSize = m_backgroundRenderer.rectTransform.rect.size;

		var xScale = screenSize.x / boundSize.x;
		var yScale = screenSize.y / boundSize.y;

		// Picks the larger ratio so the image covers the canvas: a 1080x1920 canvas and a
		// 1000x1000 image give 1.08 and 1.92, so 1.92 is used and the width overflows.
		var scale = Mathf.Max(xScale, yScale);
		m_backgroundRenderer.rectTransform.localScale = new Vector3(scale, scale, 1);
		m_backgroundRenderer.color = Color.white;

		m_canvasGroup.alpha = 1;
	}

	IEnumerator ShowCoroutine()
	{
		if(m_backgroundRenderer.sprite == null)
		{
			string path = GameUtil.GetStreamAssetFullPath ("MainMenu", "menu_scene.jpg");

			WWW www = new WWW (path);
			while (!www.isDone)
				yield return null;
            
            Texture2D tex = www.texture;
            Sprite sprite = Sprite.Create(tex,new Rect(0 ,0,tex.width,tex.height),new Vector2(0.5f,0.5f));
			m_backgroundRenderer.sprite = sprite;
		}

		yield return new WaitForEndOfFrame();

		Layout();
		m_camera.enabled = true;
	}
}
