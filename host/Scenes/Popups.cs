using System;
using System.Collections.Generic;
using DG.Tweening;
using SolneDex.Bubble.GameUI;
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
    /// The popup prefabs UIManager opens by name: each is a stretched root with a fade-and-scale In/Out
    /// animation, its UIPopup, and the popup's own component and controls.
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
                    GameObject root = Ui(type + "Popup");
                    KernelScene.Stretch(root);
                    Add<CanvasGroup>(root);
                    Add<Image>(root);
                    var anim = Add<UIInOutAnimation>(root, "m_inAnimation", Anim(Ease.OutBack), "m_outAnimation", Anim(Ease.InBack));
                    var popup = Add<UIPopup>(root, "m_mainAnimation", anim);
                    Set(popup, "m_backKeyButton", build(popup));
                    return root;
                });
                list.Add(new UIManager.PopupPrefabInfo { m_name = type, m_prefab = prefab.GetComponent<UIPopup>() });
            }

            Prefab(UIPopupNameType.StartGame, StartGame);
            Prefab(UIPopupNameType.RecoverHeart, p =>
            {
                Label("Message", p.transform, "You got a free heart!");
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
            for (var t = UIPopupNameType.Toturial1; t <= UIPopupNameType.Toturial7; t++)
            {
                string title = "Tutorial " + (t - UIPopupNameType.Toturial1 + 1);
                Prefab(t, p =>
                {
                    Label("Title", p.transform, title);
                    Img("Picture", p.transform);
                    Button ok = Button("GotIt", p.transform, "Got it");
                    ok.onClick.AddPersistentListener(p, "Hide");
                    return ok;
                });
            }
            Set(ui, "m_popupPrefabs", list);
        }

        static UIInOutAnimation.InOutAnimationSetInfo Anim(Ease ease)
        {
            return new UIInOutAnimation.InOutAnimationSetInfo { m_ease = ease, m_scale = 0.5f, m_alpha = 0f };
        }

        static Button CloseButton(UIPopup popup)
        {
            Button close = Button("Close", popup.transform, "Close");
            close.onClick.AddPersistentListener(popup, "Hide");
            return close;
        }

        internal static TextMeshProUGUI Tmp(string name, Transform parent, string text = "")
        {
            var t = Ui(name, parent).AddComponent<TextMeshProUGUI>();
            t.text = text;
            return t;
        }

        internal static Image Img(string name, Transform parent, bool active = true)
        {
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
            var items = new UIStartGame_Item[3];
            var explains = new UIStartGame_ExplainPropItem[items.Length];
            GameObject explainPanel = Ui("ExplainPanel", t, false);
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = Item(shop, "Booster" + (i + 1), UIStartGame_Item.PropType.SaleProp);
                Transform e = Ui("ExplainItem" + (i + 1), explainPanel.transform).transform;
                explains[i] = Add<UIStartGame_ExplainPropItem>(e.gameObject,
                    "m_propTitleText", Tmp("Title", e),
                    "m_propDescText", Tmp("Desc", e),
                    "m_propImg", Img("Icon", e));
            }
            Button explainClose = Button("ExplainClose", explainPanel.transform, "Got it");
            Button explain = Button("Explain", t, "Explain");

            GameObject giftPanel = Ui("GiftboxPanel", t, false);
            GameObject box = Ui("Giftbox", giftPanel.transform, false);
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
                awardItems[i] = Item(award.transform, "Award" + (i + 1), UIStartGame_Item.PropType.AwardProp);
            }
            UIStartGame_AwardProp awardProp = Add<UIStartGame_AwardProp>(award,
                "m_propItems", awardItems,
                "m_giftboxEffect", Ui("GiftboxEffect", award.transform).AddComponent<ParticleSystem>());
            GameObject noAds = Ui("NoAdsPanel", t, false);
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
            GameObject go = Ui(name + "Item", Ui(name + "Slot", parent).transform);
            Image icon = Img("Icon", go.transform);
            Button get = Button(name, go.transform);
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
