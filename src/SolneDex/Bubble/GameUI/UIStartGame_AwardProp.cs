/*
 * Shows the giftbox rewards on the start popup. From the start slots it builds a list of candidate
 * types, puts one or two of them at random into its own slots, and marks matching unbought start
 * slots as obtained. It then plays a particle effect followed by an ad. FilteBuyedPreGameProps
 * fills m_noBuyedPreGameProps, which DisableNoBuyedUIProps reads during RandUI, so filtering must
 * come before picking. Init must run for each showing to stop the effect and to reset and hide the
 * slots.
 */
using DG.Tweening;
using SolneDex.Advertisement;
using SolneDex.Bubble.Data;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Dest.Math;

namespace SolneDex.Bubble.GameUI
{
    /// <summary>
    /// The popup prop item of award to buyed.
    /// </summary>
    public class UIStartGame_AwardProp : MonoBehaviour
    {
        /// <summary>
        /// RandUI fills index 0 and, for a double award, index 1, so at least two slots are needed.
        /// </summary>
        public UIStartGame_Item[] m_propItems;


        [SerializeField] private ParticleSystem m_giftboxEffect;

        /// <summary>
        /// Have no buyed item.In stackMode.
        /// </summary>
        private List<UIStartGame_Item> m_noBuyedPreGameProps;

        private void Awake()
        {
            m_giftboxEffect.gameObject.SetActive(false);
            m_noBuyedPreGameProps = new List<UIStartGame_Item>();
        }

        public void Init()
        {
            m_giftboxEffect.Stop();
            m_giftboxEffect.gameObject.SetActive(false);

            for (int i = 0; i < m_propItems.Length; i++)
            {
                var item = m_propItems[i];
                item.Init();
                item.gameObject.SetActive(false);
            }

            gameObject.SetActive(false);
        }

        /// <summary>
        /// Shuffles a copy, so the caller's array is left untouched, then takes the first one or
        /// two entries. Random.Range with int bounds excludes the upper bound, giving 1 to 100, so
        /// values 1 to 15 give two awards, a 15 in 100 chance. With only one candidate the count is
        /// capped at 1; an empty array returns 0.
        /// </summary>
        public int RandUI(GameItem.Type[] gameItems)
        {
            if (gameItems.Length == 0)
            {
                return 0;
            }

            List<GameItem.Type> shopItems = new List<GameItem.Type>();
            shopItems.AddRange(gameItems);

            shopItems.Shuffle();

            int awardCount = 1;
            //add award
            int rand = Random.Range(1, 101);
            if (rand <= 15)
            {
                awardCount = 2;
            }

            awardCount = Mathf.Min(awardCount, shopItems.Count);
            for (int i = 0; i < awardCount; i++)
            {
                var type = shopItems[i];
                m_propItems[i].SetItemType(type);
                m_propItems[i].gameObject.SetActive(true);

                DisableNoBuyedUIProps(type);
            }

            return awardCount;
        }

        /// <summary>
        /// Disable the item on UI when its buyed item in shop, avoid repeated award.
        /// </summary>
        /// <param name="type">Type.</param>
        private void DisableNoBuyedUIProps(GameItem.Type type)
        {
            foreach (var propItem in m_noBuyedPreGameProps)
            {
                if (propItem.m_itemType == type)
                {
                    // A disabled button also stops CancelObtainItem from refunding coins for this
                    // slot. The active selection image makes UIStartGame_Item.UpdateUI return
                    // early, so later coin changes do not re-enable the button.
                    propItem.m_getButton.interactable = false;
                    propItem.m_selectedImg.gameObject.SetActive(true);
                }
            }
        }

        private void OpenParticle()
        {
            m_giftboxEffect.gameObject.SetActive(true);
            m_giftboxEffect.Play();
        }

        public void ShowPropAnim(UIStartGame_Item[] gameItems)
        {
            var uiItems = FilteBuyedPreGameProps(gameItems);

            var count = RandUI(uiItems);
            // With no candidates, neither the particle effect nor the ad plays.
            if (count == 0)
            {
                return;
            }

            OpenParticle();

            // Two rewards slide apart to x = 90 and -90 over 0.25 s and the one going right shows
            // the ad when done; one reward shows the ad after 0.1 s.
            if (count == 2)
            {
                StartAnim(m_propItems[0].m_rectTransform, 90);
                StartAnim(m_propItems[1].m_rectTransform, -90);
            }
            else
            {
                StartCoroutine(DelayShowAds());
            }
        }

        /// <summary>
        /// Delays the show ads.
        /// </summary>
        /// <returns>The delay show ads.</returns>
        private System.Collections.IEnumerator DelayShowAds()
        {
            yield return new WaitForSeconds(0.1f);

            var mAdv = AdvertisementManager.Instance;
            mAdv.ShowGameAd(-1);
        }

        /// <summary>
        /// Start the anim of playing tween.
        /// </summary>
        /// <param name="rectForm">Rect form.</param>
        /// <param name="dir">Dir.</param>
        private void StartAnim(RectTransform rectForm, int dir)
        {
            // dir is both the target anchored x and the value that decides whether the completion
            // callback shows the ad. The slots start from x 0, as set by UIStartGame_Item.Init.
            var anim = rectForm.DOAnchorPosX(dir, 0.25f)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    //弹出广告界面
                    if (dir < 0)
                        return;
                    var mAdv = AdvertisementManager.Instance;
                    mAdv.ShowGameAd(-1);
                });

            anim.Play();
        }

        /// <summary>
        /// Filtes the buyed pre game booster.
        /// </summary>
        /// <returns>The buyed pre game booster.</returns>
        /// <param name="uiItems">Ui items.</param>
        private GameItem.Type[] FilteBuyedPreGameProps(UIStartGame_Item[] uiItems)
        {
            // Clears the previous round's list before refilling it.
            m_noBuyedPreGameProps.Clear();
            List<GameItem.Type> tmpProps = new List<GameItem.Type>();

            foreach (var item in uiItems)
            {
                var itemType = item.m_itemType;
                if (itemType == GameItem.Type.None)
                {
                    continue;
                }

                SaleItemInfo.Item saleItem =
                    ResourceManager.Instance.m_saleItemInfo.GetItemByGameItemType(itemType,
                        SaleItemInfo.SaleAt.PreGame);

                // The selection image doubles as the bought flag.
                bool isBuyed = item.m_selectedImg.gameObject.activeSelf;

                bool isPreBooster = true;
                if (saleItem.m_name != GameItem.Type.None)
                {
                    GameItemInfo.Item itemInfo = ResourceManager.Instance.m_gameItemInfo.GetItemInfo(saleItem.m_name);
                    isPreBooster = itemInfo.m_isPreBooster;
                }

                //为什么要处于stackmode才过滤，因为不处于stackmode的道具是一次性，并且一开始的开始界面上存在
                if (isPreBooster)
                {
                    // Bought pre-boosters, and double-coin or coin entries, are never offered.
                    // Unbought pre-boosters are offered and remembered for DisableNoBuyedUIProps,
                    // while items that are not pre-boosters are offered whether bought or not. For
                    // example, slots [A bought pre-booster, B unbought pre-booster, C
                    // non-pre-booster] return [B, C], and only B's slot is remembered.
                    if (isBuyed || saleItem.m_name == GameItem.Type.DoubleCoins || saleItem.m_name == GameItem.Type.Coin)
                    {
                        continue;
                    }
                    else
                    {
                        m_noBuyedPreGameProps.Add(item);
                    }
                }

                tmpProps.Add(itemType);
            }

            return tmpProps.ToArray();
        }
    }
}
