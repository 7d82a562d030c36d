using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using DG.Tweening;
using SolneDex.Bubble;
using SolneDex.Bubble.Audio;
using SolneDex.Analytics;
using SolneDex.Advertisement;
using SolneDex.Bubble.Data;
using SolneDex.Bubble.GameUI;
using SolneDex.Bubble.Level;
using SolneDex.Social;

namespace SolneDex.Bubble
{
    public class MenuScene : BaseScene
    {
        public static MenuScene Instance;

        [SerializeField]
        Text m_version;

        [SerializeField]
        Button m_devButton;

        [SerializeField]
        private Camera _mainCamera;

        [SerializeField]
        private GameObject _uiContentGO;

        [SerializeField]
        private SpriteRenderer backgroundSprite;

        [SerializeField]
        bool m_enableDevBtnFunc = true;

        public Camera mainCamera
        {
            get
            {
                return _mainCamera;
            }
        }

        void Awake()
        {
            Instance = this;
            if (m_enableDevBtnFunc)
            {
                m_devButton.onClick.AddListener(OnDevClicked);
            }


        }

        IEnumerator LoadBackground()
        {

            string path = GetBackgrondTextPath("menu_scene.jpg");
            var www = new WWW(path);
            while (!www.isDone)
            {
                yield return null;
            }

            var tex = www.texture;
            www.Dispose();
            Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            backgroundSprite.sprite = sprite;

            SetupBackground();

            Debug.Log("Menu Scene, LoadBackground================>waiting start ");
        }

        string GetBackgrondTextPath(string fileName)
        {
            string path = System.IO.Path.Combine(Application.streamingAssetsPath, "MainMenu");
            path = System.IO.Path.Combine(path, fileName);
            if (Application.platform != RuntimePlatform.Android)
                path = "file://" + path;
            return path;
        }

        IEnumerator _OpenScene()
        {
            yield return new WaitForSeconds(0.5f);
            _uiContentGO.SetActive(true);
        }
        public override void OnKernelLoaded()
        {
            StartCoroutine(_OpenScene());
        }

        public override SceneInfo.Type SceneType
        {
            get { return SceneInfo.Type.MainMenu; }
        }





        IEnumerator ShowLevelScene(float delay)
        {
            CachedMonoBehavior<SceneManager>.Instance.LoadScene(SceneInfo.Type.Level, null, delay);
            yield break;
        }

        public void OnPlayBtnClicked()
        {
            CachedMonoBehavior<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);

            var sceneManager = CachedMonoBehavior<SceneManager>.Instance;
            if (sceneManager.IsInSceneTransition)
            {
                return;
            }

            //load game scene
            StartCoroutine(ShowLevelScene(0.5f));
        }

        void UpdateDevIconAdsVisible(bool show = true)
        {

            if (show == false)
            {
                Advertisement.AdvertisementManager.Instance.HideDevIconAd();
                return;
            }

            bool haveDevIcon = AdvertisementManager.Instance.HaveIconAd();

            Debug.Log("UpdateDevIconAdsVisible:====>" + haveDevIcon);
            if (haveDevIcon == false)
            {
                return; //no icon ad available
            }
#if UNITY_EDITOR
#else

            RectTransform rt = m_devButton.GetComponent<RectTransform>();
            Camera cam = GameUtil.GetRootCanvas(rt).worldCamera;

            Rect screenRect = GameUtil.GetScreenRect(rt, cam);

            Vector2 pos = screenRect.center;
            float h = screenRect.height; //the width has to be equal to height
            float w = h;

            Advertisement.AdvertisementManager.Instance.ShowDevIconAd(pos.x, pos.y, w, h);
#endif
        }

        public override IEnumerator SetupSceneAsync(SceneSettings settings)
        {
            Debug.Log("Menu Scene, Setup Scene");
            //don't show top bar when main scene
            var topBar = this.FindObjectOfTypeInCache<UITopBar>();
            topBar.Hide(true);

            yield return StartCoroutine(LoadBackground());

            _mainCamera.enabled = true;

            CachedMonoBehavior<AudioManager>.Instance.PlayMusic(MusicType.Level);

            if (Singleton<LevelManager>.Instance.m_lastUnlockLevelName <= 1)   // if device have only 1 unlock level
            {
                // GA: set play max level for device that install game first time.
                var analytics = GameAnalyticsManager.Instance;
                analytics.SetPlayerMaxLevel(0);
            }

            bool noAd = Player.Instance.IsNoAdMode();
            if (noAd)
            {
                AdvertisementManager.Instance.HideBanner();
            }
            else
            {
                AdvertisementManager.Instance.ShowBanner();
            }
        }

        void ShowVersion()
        {
            m_version.transform.parent.gameObject.SetActive(false);
        }

        public void OnDevClicked()
        {
            Singleton<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            AdvertisementManager.Instance.ShowDevIconAd(0, 0, 96, 96);
        }

        public void OnRateClicked()
        {
            Singleton<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            AdvertisementManager adr = AdvertisementManager.Instance;
            adr.SetResumeAdOffNextTime();

            HtRating.ShowRating();
        }

        public void OnLeaderboardClicked()
        {
            CachedMonoBehavior<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            GameRankManager.Instance.ShowLeaderboardsRequested();
        }

        public override IEnumerator UnLoadSceneAsync()
        {

            if (!m_enableDevBtnFunc)
            {
                UpdateDevIconAdsVisible(false);
            }
            yield break;
        }

        internal override void OnSceneReady()
        {
            base.OnSceneReady();

            if (m_enableDevBtnFunc)
            {
                bool haveDevIcon = AdvertisementManager.Instance.HaveIconAd();
                m_devButton.gameObject.SetActive(haveDevIcon);
            }
            else
            {
                UpdateDevIconAdsVisible(true);
            }
        }

        void SetupBackground()
        {
            var sr = backgroundSprite;

            var bounds = sr.sprite.bounds;
            var z = sr.gameObject.transform.localPosition.z;

            var localPosition = new Vector3(0f, 0f, z);

            var c = _mainCamera;


            var screenWidth = c.orthographicSize * c.aspect * 2;
            var screenHeight = c.orthographicSize * 2;

            float scaleW = screenWidth / bounds.size.x; //exact fill screen
            float scaleH = screenHeight / bounds.size.y;

            float scale = Mathf.Max(scaleW, scaleH);
            sr.gameObject.transform.localPosition = localPosition;
            sr.gameObject.transform.localScale = new Vector3(scale, scale, 1.0f);
        }
    }

}
