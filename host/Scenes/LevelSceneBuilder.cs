/*
 * Builds the Level scene from the LevelHeader asset. The map's height, its background pieces, its
 * episode sections and its marker positions all follow from level numbers through LevelY. BuildMap
 * makes the map tree under LevelGame and gives the world camera to MapManager. Build then adds the
 * scene canvas with the side panel, the settings menu and the input lock, and hands their
 * controllers to LevelSceneUIManager. Background pieces, episode sections and the end cloud each
 * get a RangeTriggerClient from Trigger. The marker icon and the level grid page are made as
 * prefabs through Engine.MakePrefab.
 */
using System.Collections.Generic;
using SolneDex;
using SolneDex.Bubble;
using SolneDex.Bubble.GameUI;
using SolneDex.Bubble.Level;
using SolneDex.Bubble.LevelSceneNS;
using SolneDex.Bubble.LevelSceneNS.Map;
using SolneDex.RangeTrigger;
using SolneDex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The Level scene: the world camera, the scrolling map (background pieces, one section per episode with a
    /// marker "LevelN" per level, the character, the cloud at the end) with its managers, and the scene UI
    /// (input lock, side panel with the episode and level views, settings pop-out menu).
    /// </summary>
    public static class LevelSceneBuilder
    {
        // Map pieces are 512 x 768 pixels at 100 pixels a unit; the map is as wide as one piece.
        const float MapWidth = 5.12f;
        /// <summary>
        /// Height of one background piece in units, matching the 768-pixel pieces.
        /// </summary>
        const float PieceHeight = 7.68f;
        /// <summary>
        /// Vertical distance in units between consecutive level markers.
        /// </summary>
        const float LevelStep = 2.2f;
        // Trigger bounds are measured from the content's lower left corner and kept this far out before hiding.
        const float HideMargin = 2f;

        /// <summary>
        /// Gives the height of level n's marker in content space: 1.5 for level 1, then 2.2 higher
        /// per level. Level 10, for example, sits at 1.5 + 9 × 2.2 = 21.3.
        /// </summary>
        static float LevelY(int levelName)
        {
            return 1.5f + (levelName - 1) * LevelStep;
        }

        public static void Build()
        {
            Camera camera = Add<Camera>(Go("WorldCamera"));
            // The MainCamera tag lets Camera.main find this camera.
            camera.tag = "MainCamera";
            camera.orthographic = true;
            // At z = -10 the orthographic camera has the sprites at z 0 and 1 in front of it.
            camera.transform.localPosition = new Vector3(0, 0, -10);
            SpriteRenderer background = Add<SpriteRenderer>(Go("Background"));

            GameObject game = Go("LevelGame");
            BuildMap(game.transform, camera);

            GameObject ui = Ui("LevelSceneUI");
            Canvas canvas = Add<Canvas>(ui);
            Add<CanvasScaler>(ui);
            UISliderBarCtrl slider = BuildSidePanel(ui.transform);
            BuildSettingsMenu(ui.transform);
            GameObject inputLock = Ui("InputLock", ui.transform, false);
            KernelScene.Stretch(inputLock);
            Add<Canvas>(inputLock);
            Add<Image>(inputLock);
            // InputLock starts inactive with its own Canvas and a full-screen Image. The enabler
            // made here gets it as m_targetGameObject.
            GameObjectEnabler enabler = Add<GameObjectEnabler>(Ui("InputEnabler", ui.transform), "m_targetGameObject", inputLock);

            Add<LevelSceneUIManager>(Go("LevelSceneUIManager"),
                "m_backgroundSpriteRenderer", background,
                "m_uiRootTransform", ui.transform,
                "m_canvasLockGameobject", inputLock,
                "m_inputEnabler", enabler,
                "m_sliderBarCtrl", slider,
                "m_episodeViewCtrl", slider.GetComponentInChildren<EpisodeViewCtrl>(true),
                "m_levelItemViewCtrl", slider.GetComponentInChildren<LevelItemViewCtrl>(true));
            // LevelGame is added to the LevelGame object first, with the scene canvas as
            // m_mainCanvas, and is then handed to LevelScene.
            Add<LevelScene>(Go("LevelScene"), "levelGame", Add<LevelGame>(game, "m_mainCanvas", canvas));
        }

        static void BuildMap(Transform game, Camera camera)
        {
            var header = Resources.Load<LevelHeaderScriptableObject>("LevelHeader");
            // The name of the last entry in m_levels sets how far the map reaches. An empty
            // m_levels array throws here.
            int lastLevel = header.m_levels[header.m_levels.Length - 1].m_levelName;
            // The map gets enough pieces to reach 4 units past the last marker. With level 10
            // last, (21.3 + 4) / 7.68 ≈ 3.29, which rounds up to 4 pieces and a map height of
            // 30.72.
            int pieceCount = Mathf.CeilToInt((LevelY(lastLevel) + 4f) / PieceHeight);
            float mapHeight = pieceCount * PieceHeight;

            GameObject manager = Go("MapManager", game);
            GameObject map = Go("Map", manager.transform);
            GameObject contentGo = Go("MapContent", map.transform);
            // Lowering the content by half a piece puts the first piece's centre, at 3.84 in
            // content space, on the map's origin.
            contentGo.transform.localPosition = new Vector3(0, -PieceHeight / 2);

            GameObject bg = Go("BackgroundMap", contentGo.transform);
            var pieces = new List<MapRenderer>();
            for (int k = 0; k < pieceCount; k++)
            {
                GameObject piece = Go("MapPiece" + (k + 1), bg.transform);
                // Piece k covers content heights 7.68k to 7.68(k + 1). The first piece (k = 0) is
                // centred at 3.84, with the map's full width of 5.12.
                var bounds = new Bounds(new Vector3(0, PieceHeight * (k + 0.5f)), new Vector3(MapWidth, PieceHeight));
                // At z = 1 the pieces sit behind the markers, the cloud and the character at z 0.
                piece.transform.localPosition = bounds.center + new Vector3(0, 0, 1);
                // Each piece loads map_1, map_2 and so on from Resources, and the same path is
                // stored in m_filePath.
                string path = "LevelScene/MapBackground/map_" + (k + 1);
                SpriteRenderer sr = Add<SpriteRenderer>(piece);
                sr.sprite = Resources.Load<Sprite>(path);
                // Bounds is a struct, so the x shift Trigger applies on the next line leaves this
                // piece's m_boundsInContent centred on x = 0.
                pieces.Add(Add<MapRenderer>(piece, "m_filePath", path, "m_boundsInContent", bounds, "m_spriteRenderer", sr));
                Trigger(piece, bounds);
                Add<DynamicMapBackground>(piece);
            }
            BackgroundMapContainer container = Add<BackgroundMapContainer>(bg, "m_backgroundMapRendererList", pieces);

            var episodes = new List<MapEpisode>();
            foreach (EpisodeDefinition ed in header.m_episodes)
            {
                // An episode covers its levels from m_levelNameStart up to, but not including,
                // m_levelNameEnd. Its band reaches half a step below the first marker and half a
                // step above the last one. For start 1 and end 4 this gives bottom 0.4 and top
                // 7.0, a 6.6-high band centred at 3.7 around markers at 1.5, 3.7 and 5.9.
                float bottom = LevelY(ed.m_levelNameStart) - LevelStep / 2, top = LevelY(ed.m_levelNameEnd) - LevelStep / 2;
                var bounds = new Bounds(new Vector3(0, (bottom + top) / 2), new Vector3(MapWidth, top - bottom));
                GameObject ep = Go("MapEpisode" + ed.m_episodeName, contentGo.transform);
                GameObject levels = Go("Levels", ep.transform);
                var items = new List<MapLevelItem>();
                for (int level = ed.m_levelNameStart; level < ed.m_levelNameEnd; level++)
                {
                    GameObject marker = Go("Level" + level, levels.transform);
                    // Markers zigzag across three columns by level number modulo 3. Level 1 is at
                    // x 0, level 2 at 1.4, level 3 at -1.4, and level 4 is back at 0.
                    marker.transform.localPosition = new Vector3((level % 3 - 1) * 1.4f, LevelY(level));
                    items.Add(Add<MapLevelItem>(marker, "m_levelName", level));
                }
                Trigger(ep, bounds);
                episodes.Add(Add<MapEpisode>(ep, "m_levelItems", items, "m_container", levels, "m_episodeName", ed.m_episodeName, "m_bounds", bounds));
            }

            GameObject tbc = Go("TBCCloud", contentGo.transform);
            // The cloud sits 2.5 above the last marker, inside the 4 units of map that pieceCount
            // leaves beyond it.
            tbc.transform.localPosition = new Vector3(0, LevelY(lastLevel) + 2.5f);
            // The cloud graphic starts inactive, and TBCCloud receives it together with its
            // trigger.
            GameObject cloud = Go("Cloud", tbc.transform, false);
            Add<SpriteRenderer>(cloud).sprite = Resources.Load<Sprite>("LevelScene/Cloud");
            Add<TextMeshPro>(Go("Text", cloud.transform)).text = "More levels coming soon";
            Add<TBCCloud>(tbc,
                "m_trigger", Trigger(tbc, new Bounds(tbc.transform.localPosition, new Vector3(MapWidth, 2f))),
                "m_cloudGameObject", cloud);

            // The character starts inactive. Its sprite is set after UIMapCharacter is built,
            // through the renderer stored in m_renderer.
            GameObject character = Go("Character", contentGo.transform, false);
            UIMapCharacter uiCharacter = Add<UIMapCharacter>(character,
                "m_renderer", Add<SpriteRenderer>(character),
                "m_animator", Add<Animator>(character));
            uiCharacter.m_renderer.sprite = Resources.Load<Sprite>("LevelScene/Character");
            Add<MapCharacter>(Go("MapCharacter", game), "m_uiCharacter", uiCharacter);

            // m_mapHeight is the total height of the pieces, pieceCount × 7.68, not the height of
            // the last marker.
            MapContent content = Add<MapContent>(contentGo,
                "m_mapHeight", mapHeight,
                "m_bottomOffset", 1f,
                "m_topOffset", 1f,
                "m_backgroundMapContainer", container);
            MapScroller scroller = Add<MapScroller>(map, "m_mapContent", content, "m_horizontal", false);
            Add<MapManager>(manager, "m_mapContent", content, "m_worldCamera", camera, "m_mapScroller", scroller);
            Add<MapTriggerManager>(Go("MapTriggerManager", game), "m_mapScroller", scroller);
            // The single icon prefab from LevelIcon is given to MapEpisodeManager for all
            // episodes.
            Add<MapEpisodeManager>(Go("MapEpisodeManager", game), "m_mapEpisodes", episodes, "m_levelIconPrefab", LevelIcon());
        }

        /// <summary>
        /// A range trigger around bounds given in content space (x centred on the map).
        /// </summary>
        static RangeTriggerClient Trigger(GameObject go, Bounds inContent)
        {
            // Content x runs from -2.56 to 2.56 around the map centre. Adding half the map width
            // moves it to 0 to 5.12, measured from the left edge.
            inContent.center += new Vector3(MapWidth / 2, 0);
            // The outer range keeps the width and grows by HideMargin above and below. A 7.68-high
            // piece, for example, gets an 11.68-high outer range.
            var outer = new Bounds(inContent.center, inContent.size + new Vector3(0, HideMargin * 2));
            return Add<RangeTriggerClient>(go, "m_visibleRangeBounds", inContent, "m_invisibleRangeBounds", outer);
        }

        /// <summary>
        /// The marker icon lent to each level: its sprite, the level number and three stars under it.
        /// </summary>
        static UIMapLevelItem LevelIcon()
        {
            // The factory passed to Engine.MakePrefab builds the icon's hierarchy, and callers get
            // back the UIMapLevelItem on its root.
            return Engine.MakePrefab(() =>
            {
                GameObject go = Go("LevelIcon");
                // The Stars container starts inactive.
                GameObject stars = Go("Stars", go.transform, false);
                Sprite star = Resources.Load<Sprite>("LevelScene/Star");
                // This local helper puts a star sprite under Stars, 0.45 below the icon's centre,
                // at the given x. The three stars sit at -0.3, 0 and 0.3.
                SpriteRenderer Star(string name, float x)
                {
                    SpriteRenderer s = Add<SpriteRenderer>(Go(name, stars.transform));
                    s.sprite = star;
                    s.transform.localPosition = new Vector3(x, -0.45f);
                    return s;
                }
                Add<UIMapLevelItem>(go,
                    "m_collider", Add<CircleCollider2D>(go),
                    "m_spriteRenderer", Add<SpriteRenderer>(go),
                    "m_spriteLocked", Resources.Load<Sprite>("LevelScene/LevelLocked"),
                    "m_spriteUnlock", Resources.Load<Sprite>("LevelScene/LevelUnlocked"),
                    "m_spriteStar", star,
                    "m_levelNameRenderer", Add<TextMeshPro>(Go("Number", go.transform)),
                    "m_starContainer", stars,
                    "m_starRendererLeft", Star("StarLeft", -0.3f),
                    "m_starRendererMiddle", Star("StarMiddle", 0f),
                    "m_starRendererRight", Star("StarRight", 0.3f));
                return go;
            }).GetComponent<UIMapLevelItem>();
        }

        /// <summary>
        /// The side panel along the left edge, out of the screen but for its tab: the "Episodes" tab opens the episode
        /// view and the level grid, the overlay "SideOverlay" closes it.
        /// </summary>
        static UISliderBarCtrl BuildSidePanel(Transform parent)
        {
            GameObject panel = Ui("SidePanel", parent);
            KernelScene.Stretch(panel);
            Add<CanvasGroup>(panel);
            Button overlay = Button("SideOverlay", panel.transform);
            KernelScene.Stretch(overlay.gameObject);
            var mover = (RectTransform)Ui("SideMover", panel.transform).transform;
            // The mover's anchors and pivot sit at its parent's left middle, and its size is 480 ×
            // 960. Shifted 480 to the left, the mover lies just outside the parent's left edge.
            mover.anchorMin = mover.anchorMax = mover.pivot = new Vector2(0, 0.5f);
            mover.sizeDelta = new Vector2(480, 960);
            mover.anchoredPosition = new Vector2(-480, 0);
            GameObject content = Ui("SideContent", mover);
            KernelScene.Stretch(content);
            UISliderBarCtrl.SliderItem Tab(string name, Transform view)
            {
                // The tab is anchored to the mover's right middle with a left pivot. It therefore
                // hangs outside the mover's right edge and stays on screen while the mover is off
                // it.
                Button b = Button(name, mover, name);
                var tab = (RectTransform)b.transform;
                tab.anchorMin = tab.anchorMax = new Vector2(1, 0.5f);
                tab.pivot = new Vector2(0, 0.5f);
                // The Selected image is a child of the tab button, and m_contentTr is the view
                // that the tab shows.
                return new UISliderBarCtrl.SliderItem { m_button = b, m_selectedImage = Popups.Img("Selected", b.transform), m_contentTr = view };
            }
            GameObject pages = Ui("Pages", content.transform);
            KernelScene.Stretch(pages);
            // The episode view and the level view are both stretched over Pages as siblings, and
            // the one tab targets Pages.
            EpisodeView(pages.transform);
            LevelItemView(pages.transform);
            var items = new[] { Tab("Episodes", pages.transform) };
            return Add<UISliderBarCtrl>(panel,
                "m_moverTransform", mover,
                "m_overlayGameObject", overlay.gameObject,
                "m_contentRootGameObject", content,
                "m_sliderItems", items);
        }

        static PageScrollRect PageScroll(Transform parent, string name)
        {
            GameObject go = Ui(name, parent);
            KernelScene.Stretch(go);
            GameObject content = Ui("Content", go.transform);
            ((RectTransform)content.transform).pivot = new Vector2(0, 1);
            Add<HorizontalPageLayoutGroup>(content);
            return Add<PageScrollRect>(go, "m_Content", content.transform, "m_Viewport", go.transform, "m_Vertical", false);
        }

        static RectTransform Pagination(Transform parent)
        {
            GameObject p = Ui("Pagination", parent);
            Add<HorizontalLayoutGroup>(p);
            // A single dot toggle is built for the pagination.
            Toggle("Dot", p.transform);
            return (RectTransform)p.transform;
        }

        static Transform EpisodeView(Transform parent)
        {
            GameObject view = Ui("EpisodeView", parent);
            KernelScene.Stretch(view);
            CanvasGroup group = Add<CanvasGroup>(view);
            PageScrollRect scroll = PageScroll(view.transform, "EpisodeScroll");
            foreach (EpisodeDefinition ed in Resources.Load<LevelHeaderScriptableObject>("LevelHeader").m_episodes)
            {
                // Each episode in the header gets one page under the scroll content. A page holds
                // a button labelled with the episode name, which also carries UIGrayScaleImage,
                // and an Info block for the level count and star count texts.
                GameObject page = Ui("EpisodePage" + ed.m_episodeName, scroll.content);
                Add<PageViewItem>(page);
                Add<VerticalLayoutGroup>(page);
                Add<UIGrayScaleImage>(Button("Episode" + ed.m_episodeName, page.transform, "Episode " + ed.m_episodeName).gameObject);
                GameObject info = Ui("Info", page.transform);
                Add<UIEpisodePage>(page,
                    "m_episodeInfoGameObject", info,
                    "m_unlockLevelCountText", Popups.Tmp("LevelCount", info.transform),
                    "m_collectedStarCountText", Popups.Tmp("StarCount", info.transform));
            }
            Add<EpisodeViewCtrl>(view, "m_pageScroll", scroll, "m_canvasGroup", group, "m_paginationRectTransform", Pagination(view.transform));
            return view.transform;
        }

        static Transform LevelItemView(Transform parent)
        {
            GameObject view = Ui("LevelItemView", parent);
            KernelScene.Stretch(view);
            CanvasGroup group = Add<CanvasGroup>(view);
            Add<LevelItemViewCtrl>(view,
                "m_pageScroll", PageScroll(view.transform, "LevelScroll"),
                "m_levelPagePrefab", Engine.MakePrefab(LevelPage).GetComponent<UILevelItemPage>(),
                "m_canvasGroup", group,
                "m_paginationRectTransform", Pagination(view.transform),
                "m_buttonBack", Button("LevelsBack", view.transform));
            return view.transform;
        }

        /// <summary>
        /// A page of the level grid: LevelItemPerPage slots, each a button showing the level number, lock
        /// state and three stars; a locked slot hides its button.
        /// </summary>
        static GameObject LevelPage()
        {
            GameObject page = Ui("LevelPage");
            Add<PageViewItem>(page);
            GameObject grid = Ui("Grid", page.transform);
            Add<GridLayoutGroup>(grid);
            var items = new List<UILevelItem>();
            // LevelItemViewCtrl.LevelItemPerPage sets how many slots each page holds.
            for (int i = 0; i < LevelItemViewCtrl.LevelItemPerPage; i++)
            {
                GameObject slot = Ui("Slot" + (i + 1), grid.transform);
                Transform root = Ui("Root", slot.transform).transform;
                // Unlocked and Locked are sibling images under Root, and the level button and the
                // stars live inside Unlocked.
                GameObject unlocked = Popups.Img("Unlocked", root).gameObject;
                Button button = Button("LevelButton", unlocked.transform);
                GameObject stars = Ui("Stars", unlocked.transform);
                var on = new GameObject[3];
                for (int j = 0; j < on.Length; j++)
                {
                    // The three star images, Star1 to Star3 in order, form m_onStars.
                    on[j] = Popups.Img("Star" + (j + 1), stars.transform).gameObject;
                }
                items.Add(Add<UILevelItem>(slot,
                    "m_levelName", Popups.Tmp("Number", button.transform),
                    "m_button", button,
                    "m_lockGameobject", Popups.Img("Locked", root).gameObject,
                    "m_unlockGameobject", unlocked,
                    "m_starCtrl", Add<UILevelItemStarCtrl>(stars, "m_onStars", on),
                    "m_rootRectTransform", root));
            }
            Add<UILevelItemPage>(page, "m_itemList", items);
            return page;
        }

        /// <summary>
        /// The settings pop-out in the lower right corner: "Menu" shows the "Sound" and "Music" toggles and the "Back"
        /// button above it, the overlay "MenuOverlay" hides them.
        /// </summary>
        static void BuildSettingsMenu(Transform parent)
        {
            GameObject menu = Ui("SettingsMenu", parent);
            var rt = (RectTransform)menu.transform;
            // The menu is anchored to the parent's bottom right corner and placed 60 left of it
            // and 60 up from it.
            rt.anchorMin = rt.anchorMax = new Vector2(1, 0);
            rt.anchoredPosition = new Vector2(-60, 60);
            // The overlay is created first, so as the earliest sibling it draws below the
            // sub-items and the Menu button.
            Button overlay = Button("MenuOverlay", menu.transform);
            KernelScene.Stretch(overlay.gameObject);
            Transform SubItem(string name, float y)
            {
                GameObject item = Ui(name + "Item", menu.transform);
                ((RectTransform)item.transform).anchoredPosition = new Vector2(0, y);
                Add<CanvasGroup>(item);
                Add<MenuButtonSubItem>(item);
                return item.transform;
            }
            Toggle sound = Toggle("Sound", SubItem("Sound", 120));
            Toggle music = Toggle("Music", SubItem("Music", 240));
            Button back = Button("Back", SubItem("Back", 360), "Back");
            Add<MenuButton>(menu,
                "m_mainTransform", Button("Menu", menu.transform, "Menu").transform,
                "m_overlay", Add<MenuButtonOverlay>(overlay.gameObject));
            Add<MenuButtonController>(menu, "m_soundToggle", sound, "m_musicToggle", music, "m_backButton", back);
        }
    }
}
