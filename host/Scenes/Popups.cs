/*
 * Builds one prefab per popup type and gives the list to UIManager as m_popupPrefabs. Fill's local
 * Prefab function makes the shared shell, then calls the type's builder, which adds children to
 * the column and returns the button stored as the popup's back-key button. Paused, Win and Lose
 * each build an ad panel and a plain panel, both inactive, and give both to the popup's
 * controller. Small helpers make the labels, images, columns and booster slots. Tmp and Img are
 * also used by the scene builders.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.GameUI;
using SolneDex.Bubble.GameUI.Win;
using SolneDex.Bubble.Widget;
using SolneDex.UI;
using SolneDex.UI.InOut;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The popup prefabs UIManager opens by name: each is a stretched root with its full-screen blocker image, a
    /// fade-and-scale In/Out animation, its UIPopup, and the popup's own component and controls in a column.
    /// </summary>
    public static class Popups
    {
        public static void Fill(UIManager ui)
        {
            var list = new List<UIManager.PopupPrefabInfo>();
            void Prefab(UIPopupNameType type, Func<UIPopup, Button> build)
            {
                GameObject prefab = Engine.MakePrefab(() =>
                {
                    // The root is named after the enum value, as in StartGamePopup.
                    GameObject root = Ui(type + "Popup");
                    KernelScene.Stretch(root);
                    Add<CanvasGroup>(root);
                    Add<Image>(root);
                    Add<VerticalLayoutGroup>(root);
                    // UIInOutAnimation is added before UIPopup so that it can be passed as
                    // m_mainAnimation. The in animation eases with OutBack and the out animation
                    // with InBack.
                    var anim = Add<UIInOutAnimation>(root, "m_inAnimation", Anim(Ease.OutBack), "m_outAnimation", Anim(Ease.InBack));
                    var popup = Add<UIPopup>(root, "m_mainAnimation", anim);
                    // The builder runs after the VerticalLayoutGroup is added, so its children
                    // stack in the order they are created. Set then stores the button it returns
                    // as m_backKeyButton.
                    Set(popup, "m_backKeyButton", build(popup));
                    return root;
                });
                // Each entry pairs the type with the UIPopup on the prefab's root.
                list.Add(new UIManager.PopupPrefabInfo { m_name = type, m_prefab = prefab.GetComponent<UIPopup>() });
            }

            Prefab(UIPopupNameType.StartGame, StartGame);
            Prefab(UIPopupNameType.RecoverHeart, p =>
            {
                Label("Message", p.transform, "You got a free heart!");
                // The Ok button serves both as UISupplementLifePopup's m_okButton and as the
                // back-key button.
                Button ok = Button("Ok", p.transform, "Ok");
                Add<UISupplementLifePopup>(p.gameObject, "m_okButton", ok);
                return ok;
            });
            Prefab(UIPopupNameType.NoneLifeHint, p =>
            {
                Label("Message", p.transform, "No hearts left. Wait for one to refill.");
                return CloseButton(p);
            });
            Prefab(UIPopupNameType.Setting, p =>
            {
                Label("Title", p.transform, "Settings");
                // Both toggles carry AudioBtn, the first for effects and the second for music.
                Add<AudioBtn>(Toggle("MuteSound", p.transform).gameObject, "type", AudioBtn.AudioType.Effect);
                Add<AudioBtn>(Toggle("MuteMusic", p.transform).gameObject, "type", AudioBtn.AudioType.Music);
                return CloseButton(p);
            });
            Prefab(UIPopupNameType.UnlockItem, p =>
            {
                Button next = Button("Continue", p.transform, "Continue");
                Add<UIUnlockItemPopup>(p.gameObject,
                    "m_continueButton", next,
                    "m_titleText", Tmp("Title", p.transform),
                    "m_itemImage", Img("Icon", p.transform),
                    "m_descText", Tmp("Desc", p.transform));
                return next;
            });
            // This lambda reads ui.m_UICamera, so that field must be set before Fill runs.
            Prefab(UIPopupNameType.Paused, p => Paused(p, ui.m_UICamera));
            Prefab(UIPopupNameType.Surrender, p =>
            {
                Label("Message", p.transform, "Give up? The level counts as lost.");
                // Give up goes to UISurrenderPopup. Close is returned for the back key and only
                // hides the popup.
                Add<UISurrenderPopup>(p.gameObject, "m_okBtn", Button("Ok", p.transform, "Give up"));
                return CloseButton(p);
            });
            Prefab(UIPopupNameType.BuyBooster, p =>
            {
                Button close = Button("Close", p.transform, "Close");
                Add<UIBuyBoosterPopup>(p.gameObject,
                    "m_buyButton", Button("Buy", p.transform, "Buy"),
                    "m_closeButton", close,
                    "m_titleText", Tmp("Title", p.transform),
                    "m_descText", Tmp("Desc", p.transform),
                    "m_countText", Tmp("Count", p.transform),
                    "m_priceText", Tmp("Price", p.transform),
                    "m_itemImage", Img("Icon", p.transform));
                return close;
            });
            Prefab(UIPopupNameType.Win, p => Win(p, ui.m_UICamera));
            Prefab(UIPopupNameType.Lose, Lose);
            Prefab(UIPopupNameType.HaveFun, p =>
            {
                Label("Message", p.transform, "Having fun? Rate the game!");
                Add<UIRatePopup>(p.gameObject, "m_buttonFree", Button("Rate", p.transform, "Rate"));
                return CloseButton(p);
            });
            Prefab(UIPopupNameType.RateSupplement, p =>
            {
                Label("Message", p.transform, "Rate the game for 5 more bubbles!");
                GameObject bar = Ui("Countdown", p.transform);
                GameObject fill = Ui("Fill", bar.transform);
                // The countdown bar's fill is the mask Image under Fill, with Background as the
                // bar's background image.
                Add<UIRateSupplementPopup>(p.gameObject,
                    "m_buttonFree", Button("Rate", p.transform, "Rate"),
                    "m_processBar", Add<UINormalProgressBar>(bar, "_backgroundImage", Img("Background", bar.transform),
                        "_mask", Add<StarProgressBarMask>(fill, "_maskImage", Add<Image>(fill))));
                return CloseButton(p);
            });
            Prefab(UIPopupNameType.FreeVideoSupplement, p =>
            {
                Label("Message", p.transform, "Watch a video for 5 more bubbles!");
                Button close = Button("Close", p.transform, "Close");
                Add<UIFreeVideoPopup>(p.gameObject, "m_buttonFree", Button("FreeVideo", p.transform, "Watch"), "m_buttonClose", close);
                return close;
            });
            // The loop steps through the enum's underlying values from Toturial1 to Toturial7,
            // inclusive. Toturial3, two above the first, is titled "Tutorial 3".
            for (var t = UIPopupNameType.Toturial1; t <= UIPopupNameType.Toturial7; t++)
            {
                // title is declared inside the loop body, so each builder keeps its own title.
                string title = "Tutorial " + (t - UIPopupNameType.Toturial1 + 1);
                Prefab(t, p =>
                {
                    Label("Title", p.transform, title);
                    Img("Picture", p.transform);
                    Button ok = Button("GotIt", p.transform, "Got it");
                    // Got it hides the popup and is also its back-key button.
                    ok.onClick.AddPersistentListener(p, "Hide");
                    return ok;
                });
            }
            Set(ui, "m_popupPrefabs", list);
        }

        /// <summary>
        /// A tappable UIButton (not a Button) showing its label.
        /// </summary>
        static UIButton TapButton(string name, Transform parent, string label)
        {
            GameObject go = Ui(name, parent);
            Add<Image>(go);
            Label("Text", go.transform, label);
            // The Image and the label go on first, and then the UIButton is added to the same
            // object.
            return Add<UIButton>(go);
        }

        /// <summary>
        /// The native ad's place in a popup panel.
        /// </summary>
        static void AdPlace(Transform panel)
        {
            GameObject ad = Ui("AdContainer", panel);
            // A minimum height of 380 reserves room for the ad in the panel's column.
            Add<LayoutElement>(ad).minHeight = 380;
            Add<AdContainer>(ad);
        }

        /// <summary>
        /// "Continue" closes the popup; Replay and Quit are on the panel with the native ad or on the plain one.
        /// </summary>
        static Button Paused(UIPopup popup, Camera uiCamera)
        {
            Label("Title", popup.transform, "Paused");
            Button resume = Button("Continue", popup.transform, "Continue");
            // Continue hides the popup and is returned as its back-key button.
            resume.onClick.AddPersistentListener(popup, "Hide");
            GameObject native = Column("NativeAdsPanel", popup.transform);
            AdPlace(native.transform);
            // Quit and Replay here are UIButtons, and only the ad panel receives the UI camera.
            Add<UIPauseNativeAdsPopup>(native, "m_UIButton", TapButton("Quit", native.transform, "Quit"),
                "m_buttonRetry", TapButton("Replay", native.transform, "Replay"), "m_uiCamera", uiCamera);
            GameObject plain = Column("PlainPanel", popup.transform);
            Add<UIPauseNoneNativeAdsPopup>(plain, "m_UIButton", TapButton("Quit", plain.transform, "Quit"),
                "m_buttonRetry", TapButton("Replay", plain.transform, "Replay"));
            // UIPausedPopup holds both panels, which Column created inactive.
            Add<UIPausedPopup>(popup.gameObject, "m_pauseNativeAdsPanel", native.GetComponent<UIPauseNativeAdsPopup>(),
                "m_pauseNoneNativeAdsPanel", plain.GetComponent<UIPauseNoneNativeAdsPopup>());
            return resume;
        }

        /// <summary>
        /// Level, score and coins, the three stars that turn gold one after another, and Next; the panel with the native
        /// ad, or the plain one that also shows the best score.
        /// </summary>
        static Button Win(UIPopup popup, Camera uiCamera)
        {
            Label("Title", popup.transform, "Level complete!");
            // Panel overwrites next on each call, so each panel's Next button must be read before
            // the following Panel call.
            Button next = null;
            GameObject Panel(string name, bool withAd)
            {
                GameObject panel = Column(name, popup.transform);
                GameObject stars = Ui("Stars", panel.transform);
                var infos = new UIWinStarInfo[3];
                for (int i = 0; i < infos.Length; i++)
                {
                    GameObject star = Ui("Star" + (i + 1), stars.transform);
                    Image gold = Img("Gold", star.transform, false);
                    Label("GoldStar", gold.transform, "star " + (i + 1));
                    // Each star has a base Image, an inactive Gold image labelled with its number,
                    // and an inactive Sparkle particle system, and it plays Sfx_Get_Star.
                    infos[i] = Add<UIWinStarInfo>(star, "m_starImage", Add<Image>(star), "m_goldStarImage", gold, "m_sfxSound", SfxSoundType.Sfx_Get_Star,
                        "m_particle", Ui("Sparkle", star.transform, false).AddComponent<ParticleSystem>());
                }
                Add<UIWinStarAnimation>(stars, "m_starInfo", infos);
                next = Button("Next", panel.transform, "Next");
                if (withAd)
                {
                    AdPlace(panel.transform);
                }
                return panel;
            }
            GameObject native = Panel("NativeAdsPanel", true);
            // Passing true is needed because Column made the panel inactive, and
            // GetComponentInChildren otherwise skips inactive objects. At this point next still
            // holds the ad panel's button.
            Add<UIWinNativeAdsPanel>(native, "m_starAnimation", native.GetComponentInChildren<UIWinStarAnimation>(true),
                "m_levelNameText", Tmp("LevelName", native.transform), "m_scoreText", Tmp("Score", native.transform),
                "m_coinRewardText", Tmp("Coins", native.transform), "m_buttonNext", next, "m_uiCamera", uiCamera);
            GameObject plain = Panel("PlainPanel", false);
            // By now next holds the plain panel's button, which is also what Win returns for the
            // back key.
            Add<UIWinNoneNativeAdsPanel>(plain, "m_starAnimation", plain.GetComponentInChildren<UIWinStarAnimation>(true),
                "m_levelNameText", Tmp("LevelName", plain.transform), "m_scoreText", Tmp("Score", plain.transform),
                "m_bestScoreText", Tmp("BestScore", plain.transform), "m_coinRewardText", Tmp("Coins", plain.transform), "m_buttonNext", next);
            Add<UIWinPopup>(popup.gameObject, "m_winNativeAdsPanel", native.GetComponent<UIWinNativeAdsPanel>(),
                "m_winNoneNativeAdsPanel", plain.GetComponent<UIWinNoneNativeAdsPanel>());
            return next;
        }

        /// <summary>
        /// Level, score and coins with Retry and Quit (to the map); the panel with the native ad, or the plain one that
        /// also shows the best score.
        /// </summary>
        static Button Lose(UIPopup popup)
        {
            Label("Title", popup.transform, "Out of bubbles");
            GameObject native = Column("NativeAdsPanel", popup.transform);
            AdPlace(native.transform);
            // Unlike Win, the Lose panels get their fields by direct assignment after Add.
            var nativePanel = Add<UILoseNativeAdsPanel>(native);
            nativePanel.m_levelNameText = Tmp("LevelName", native.transform);
            nativePanel.m_scoreText = Tmp("Score", native.transform);
            nativePanel.m_coinRewardText = Tmp("Coins", native.transform);
            nativePanel.m_buttonRetry = Button("Retry", native.transform, "Retry");
            nativePanel.m_buttonQuit = Button("Quit", native.transform, "Quit");
            GameObject plain = Column("PlainPanel", popup.transform);
            var plainPanel = Add<UILoseNoneNativeAdsPanel>(plain);
            plainPanel.m_levelNameText = Tmp("LevelName", plain.transform);
            plainPanel.m_scoreText = Tmp("Score", plain.transform);
            plainPanel.m_bestScoreText = Tmp("BestScore", plain.transform);
            plainPanel.m_coinRewardText = Tmp("Coins", plain.transform);
            plainPanel.m_buttonRetry = Button("Retry", plain.transform, "Retry");
            plainPanel.m_buttonQuit = Button("Quit", plain.transform, "Quit");
            Add<UILosePopup>(popup.gameObject, "m_loseNativeAdsPanel", nativePanel, "m_loseNoneNativeAdsPanel", plainPanel);
            // The plain panel's Quit doubles as the back-key button.
            return plainPanel.m_buttonQuit;
        }

        static UIInOutAnimation.InOutAnimationSetInfo Anim(Ease ease)
        {
            // Both directions use scale 0.5 and alpha 0 and differ only in their ease.
            return new UIInOutAnimation.InOutAnimationSetInfo { m_ease = ease, m_scale = 0.5f, m_alpha = 0f };
        }

        static Button CloseButton(UIPopup popup)
        {
            Button close = Button("Close", popup.transform, "Close");
            // The click's persistent listener calls Hide on the popup.
            close.onClick.AddPersistentListener(popup, "Hide");
            return close;
        }

        internal static TextMeshProUGUI Tmp(string name, Transform parent, string text = "")
        {
            // The text defaults to empty.
            var t = Ui(name, parent).AddComponent<TextMeshProUGUI>();
            t.text = text;
            return t;
        }

        /// <summary>
        /// A panel, hidden until shown, that lays out its children in a column.
        /// </summary>
        static GameObject Column(string name, Transform parent)
        {
            // The panel is created inactive.
            GameObject go = Ui(name, parent, false);
            Add<VerticalLayoutGroup>(go);
            return go;
        }

        internal static Image Img(string name, Transform parent, bool active = true)
        {
            // active defaults to true; pass false for images that stay hidden until shown.
            return Ui(name, parent, active).AddComponent<Image>();
        }

        /// <summary>
        /// Level title, three booster slots bought by tapping "Booster1".."Booster3" (the price is the label),
        /// the explain panel, the gift box panel with its two reward slots, and the no-ads panel.
        /// </summary>
        static Button StartGame(UIPopup popup)
        {
            Transform t = popup.transform;
            TextMeshProUGUI title = Tmp("LevelName", t);
            Button close = Button("Close", t, "Close");

            Transform shop = Ui("Boosters", t).transform;
            Add<HorizontalLayoutGroup>(shop.gameObject);
            // Booster i + 1 and ExplainItem i + 1 share index i in the parallel items and explains
            // arrays.
            var items = new UIStartGame_Item[3];
            var explains = new UIStartGame_ExplainPropItem[items.Length];
            GameObject explainPanel = Column("ExplainPanel", t);
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = Item(shop, "Booster" + (i + 1), UIStartGame_Item.PropType.SaleProp);
                Transform e = Ui("ExplainItem" + (i + 1), explainPanel.transform).transform;
                explains[i] = Add<UIStartGame_ExplainPropItem>(e.gameObject,
                    "m_propTitleText", Tmp("Title", e),
                    "m_propDescText", Tmp("Desc", e),
                    "m_propImg", Img("Icon", e));
            }
            // The explain panel's Got it button is created after its three items, so it sits at
            // the end of that column.
            Button explainClose = Button("ExplainClose", explainPanel.transform, "Got it");
            Button explain = Button("Explain", t, "Explain");

            GameObject giftPanel = Column("GiftboxPanel", t);
            // The gift box object and the award props both start inactive.
            GameObject box = Ui("Giftbox", giftPanel.transform, false);
            // The gift box's states are played as named animations on the SkeletonGraphic, and its
            // button sits inside the box.
            UIGiftboxAnimControler boxCtrl = Add<UIGiftboxAnimControler>(box,
                "m_animation", Add<SkeletonGraphic>(box),
                "m_idleAnimationName", "idle",
                "m_luckedAnimationName", "locked",
                "m_entryLuckAnimationName", "entry_lock",
                "m_startUnLuckAnimationName", "start_unlock",
                "m_startOpenAnimationName", "open",
                "m_giftboxBtn", Button("GiftBox", box.transform, "Gift box"));
            GameObject award = Ui("AwardProps", giftPanel.transform, false);
            var awardItems = new UIStartGame_Item[2];
            for (int i = 0; i < awardItems.Length; i++)
            {
                // The award slots use AwardProp, so Item hides their buy buttons.
                awardItems[i] = Item(award.transform, "Award" + (i + 1), UIStartGame_Item.PropType.AwardProp);
            }
            UIStartGame_AwardProp awardProp = Add<UIStartGame_AwardProp>(award,
                "m_propItems", awardItems,
                "m_giftboxEffect", Ui("GiftboxEffect", award.transform).AddComponent<ParticleSystem>());
            // The no-ads panel is a hidden column holding only its message.
            GameObject noAds = Column("NoAdsPanel", t);
            Label("Message", noAds.transform, "Enjoy playing without ads!");

            Button play = Button("Play", t, "Play");
            UIStartGamePopup ctrl = Add<UIStartGamePopup>(popup.gameObject,
                "m_playButton", play,
                "m_giftboxAnimCtr", boxCtrl,
                "m_awardProp", awardProp,
                "m_levelNameText", title,
                "m_items", items,
                "m_explainPropItems", explains,
                "m_explainButton", explain,
                "m_explainPanel", explainPanel,
                "m_giftboxPanel", giftPanel,
                "m_noAdsPanel", noAds);
            // The three clicks are wired after the controller exists, and Close is returned for
            // the back key.
            close.onClick.AddPersistentListener(ctrl, "OnCloseBtnClicked");
            explain.onClick.AddPersistentListener(ctrl, "OnExplainBtnClicked");
            explainClose.onClick.AddPersistentListener(ctrl, "OnExplainCloseBtnClicked");
            return close;
        }

        /// <summary>
        /// A booster slot; its buy button, named after the slot, shows the price. Gift box slots show only the
        /// icon, so their button stays hidden.
        /// </summary>
        static UIStartGame_Item Item(Transform parent, string name, UIStartGame_Item.PropType type)
        {
            // The slot's hierarchy is nameSlot, then nameItem. The item holds the icon, the buy
            // button named after the slot with its Price text, and an inactive Selected image
            // labelled Taken.
            GameObject go = Ui(name + "Item", Ui(name + "Slot", parent).transform);
            Image icon = Img("Icon", go.transform);
            Button get = Button(name, go.transform);
            // Only SaleProp slots keep the buy button active, so Booster1 to Booster3 show it and
            // Award1 and Award2 do not.
            get.gameObject.SetActive(type == UIStartGame_Item.PropType.SaleProp);
            TextMeshProUGUI price = Tmp("Price", get.transform);
            Image selected = Img("Selected", go.transform, false);
            Label("Text", selected.transform, "Taken");
            return Add<UIStartGame_Item>(go,
                "m_image", icon,
                "m_coinCountText", price,
                "m_getButton", get,
                "m_selectedImg", selected,
                "m_rectTransform", go.transform,
                "m_propType", type);
        }
    }
}
