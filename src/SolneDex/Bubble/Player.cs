/*
 * Keeps per-player progress, flags and counters in a singleton. Awake must create the inventory
 * before Init runs. Init reads LevelManager to decide whether this is a first play, and only a
 * first play seeds the starting Coin, Gem and Heart amounts. Most flags and counters persist
 * through GameDataManager under string keys. One uses PlayerPrefs, and two go to AN_GamePushProxy.
 * The health count is reloaded from the native user data both in Init and on every focus change. A
 * companion class counts down stored unlimited-health time in a coroutine that uses unscaled frame
 * time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SolneDex.Bubble;
using SolneDex.Bubble.Level;
using System;
using SolneDex.Analytics;
using SolneDex.Bubble.Data;

namespace SolneDex.Bubble
{
	/// <summary>
	/// GameContor.
	/// </summary>
	public class Player : Singleton<Player>
	{
		#region Public variables
		/// <summary>
		/// Created in Awake. InitInventory fills it only on a first play, and UnlockItem and
		/// ConsumeUnusedGameItems change it later.
		/// </summary>
		public Inventory m_inventory { get; protected set; }
		public CombatHistory m_combatHistory { get; protected set; }
		/// <summary>
		/// Set to 3 in Init. IsNoAdMode treats every unlocked level up to and including this one as
		/// ad-free.
		/// </summary>
		public int m_noAdsLevel { get; protected set; }
		// 大于该成就额度的玩家取消重力感应和摇一摇
		public float m_noAdThreshold { get; protected set; }
		public int m_earlyLevel { get; protected set; }
		public int m_playerDiscountLevel { get; protected set; }
		public int m_playerHealthCount { get; protected set; }

		public bool m_isNoneAdsPlayer { get; protected set; }

		public bool m_isFirstTimePlay { get; private set; }
		#endregion

		#region Private variables
		/// <summary>
		/// Null until Init runs. Its countdown coroutine is started through MainThreadDispatcher
		/// rather than by this component.
		/// </summary>
		internal PlayerHealth m_playerUnlimitedLife;
		#endregion


		void Awake() {
			m_inventory = new Inventory();

		}

		public void Init() {
			// This call has to come before InitInventory, because InitInventory returns early
			// unless m_isFirstTimePlay is true.
			Singleton<Player>.Instance.CheckIsFirstTimePlay();

			InitInventory();

			m_combatHistory = new CombatHistory();
			m_combatHistory.OnInit();

			m_playerUnlimitedLife = new PlayerHealth();
			m_playerUnlimitedLife.OnInit();

			m_noAdsLevel = 3;
			m_playerDiscountLevel = 0;

			// The value comes from the native user data and is later only changed locally by
			// RestoreHealth and ConsumeHealth.
			m_playerHealthCount = NativeUserDataWrapper.Instance.m_userData.GetLifeCount();
			m_playerUnlimitedLife.StartUnlimitedHealthMode();
		}

		/// <summary>
		/// Any last unlocked level above 1 means the player is not new. Otherwise the play count of
		/// that level decides the result. For example, level 1 with zero plays counts as a first
		/// play.
		/// </summary>
		public void CheckIsFirstTimePlay() {
			bool isFirstTimePlay = true;
			try {
				if (Singleton<LevelManager>.Instance.m_lastUnlockLevelName > 1) {
					isFirstTimePlay = false;
					return;
				}
				LevelItemStatus levelStatus = Singleton<LevelManager>.Instance.GetLevelStatus(Singleton<LevelManager>.Instance.m_lastUnlockLevelName);
				if (levelStatus.m_playCount > 0) {
					isFirstTimePlay = false;
					return;
				}
				isFirstTimePlay = true;
			}
			finally {
				// The finally block writes the field on both early returns and on the fall-through
				// path.
				m_isFirstTimePlay = isFirstTimePlay;
			}

		}

		void OnApplicationFocus(bool focusStatus) {
			m_playerHealthCount = NativeUserDataWrapper.Instance.m_userData.GetLifeCount();
		}

		/// <summary>
		/// The combat history is written only when Init has created it.
		/// </summary>
		protected override void OnApplicationQuit() {
			base.OnApplicationQuit();
			if (m_combatHistory != null) {
				m_combatHistory.WriteToFile();
			}
		}

		public void SaveReceivedChallengeStar(int stars) {
			PlayerPrefs.SetInt("receiveChallengeStar", stars);
		}

		public int GetReceivedChallengeStar() {
			return PlayerPrefs.GetInt("receiveChallengeStar", 0);
		}

		public void ConsumeMoney(float m) {
		}

		/// <summary>
		/// For example, with m_noAdsLevel at 3, unlocked level 3 gives true and level 4 gives
		/// false, unless m_isNoneAdsPlayer is set.
		/// </summary>
		public bool IsNoAdMode() {
			int lastUnlockLevelName = Singleton<LevelManager>.Instance.m_lastUnlockLevelName;
			bool ret = m_isNoneAdsPlayer || (lastUnlockLevelName > m_noAdsLevel ? false : true);
			return ret;
		}

		/// <summary>
		/// 判断玩家是否已经五星评论了游戏
		/// </summary>
		/// <returns></returns>
		public bool IsRatedUser() {
			return Singleton<GameDataManager>.Instance.GetBool("IsRatedUser");
		}

		/// <summary>
		/// 记录玩家已经5星评论了游戏
		/// </summary>
		/// <returns></returns>
		public void MarkThisUserRated() {
			Singleton<GameDataManager>.Instance.SetBool("IsRatedUser", true);
		}


		/// <summary>
		/// 获取当前用户的消费总数
		/// </summary>
		/// <returns></returns>
		public float GetConsumeTotalMoney() {
			return 0;
		}

		public void RestoreHealth(int h = 1) {
			// The result is capped at LocalPushManager.MAX_HEALTH. ConsumeHealth below floors it
			// at 0 instead.
			m_playerHealthCount = Mathf.Min(m_playerHealthCount + h, LocalPushManager.MAX_HEALTH);
		}

		public void ConsumeHealth(int h = 1) {
			m_playerHealthCount = Mathf.Max(m_playerHealthCount - h, 0);
		}

		public bool IsFirstOpenGiftbox() {
			return Singleton<GameDataManager>.Instance.GetBool("IsFirstOpenGiftbox", true);
		}

		public void MarkFirstOpenedGiftbox() {
			Singleton<GameDataManager>.Instance.SetBool("IsFirstOpenGiftbox", false);
		}

		public int GetHealthCount() {
			return m_playerHealthCount;
		}


		public bool IsFirstGetLuckyRollGift() {
			return Singleton<GameDataManager>.Instance.GetInt("isFirstGetLuckyRollGift") == 0;
		}

		/// <summary>
		/// Matches the levels 10, 30, 50 and so on, taking one candidate for each i up to the last
		/// level name. For instance, a last level of 3 checks only 10, 30 and 50.
		/// </summary>
		public bool IsNeedShowEvaluateDialog(int levelName) {
			var lm = Singleton<LevelManager>.Instance;
			int lastLevelName = lm.GetLastLevelName();
			for (int i = 1; i <= lastLevelName; i++) {
				int evaluateLevelName = 10 + (i - 1) * 20;
				if (levelName == evaluateLevelName) {
					return true;
				}
			}
			return false;
		}

		public bool IsPlayerRated() {
			return Singleton<GameDataManager>.Instance.GetInt("PlayerRated") == 1;
		}

		public void MarkPlayerRated() {
			// The analytics event fires only on the first call, while the flag is rewritten on
			// every call.
			if (!IsPlayerRated()) {
				// 只在第一次触发，发送给facbook
				var am = Singleton<GameAnalyticsManager>.Instance;
				if (am != null) {
					am.OnEvent(GameAnalyticsManager.EventName.event_fun_dialog_clk_rate);
				}

			}
			Singleton<GameDataManager>.Instance.SetInt("PlayerRated", 1);
		}
		/// <summary>
		/// 记录玩家是否已经获取过幸运大转盘奖励
		/// </summary>
		public void MarkFirstGetLuckyRollGift() {
			Singleton<GameDataManager>.Instance.SetInt("isFirstGetLuckyRollGift", 1);
		}

		/// <summary>
		/// 判断玩家是否是第一次通关63关
		/// </summary>
		public bool IsFirstPassLuckyRollLevel() {
			return Singleton<GameDataManager>.Instance.GetInt("isFirstPassLuckyRollLevel") == 0;
		}

		/// <summary>
		/// 记录玩家是否已经通关63关
		/// </summary>
		public void MarkFirstPassLuckyRollLevel() {
			Singleton<GameDataManager>.Instance.SetInt("isFirstPassLuckyRollLevel", 1);
		}

		/// <summary>
		/// 记录现有玩家是一个付费玩家
		/// </summary>
		public void RemarkMoneyPlayer() {
			AN_GamePushProxy.RemarkIsMoneyPlayer(true);
		}

		/// <summary>
		/// 最近创建的付费关卡
		/// </summary>
		/// <param name="level"></param>
		public void SetConsumeLevel(int level) {
			AN_GamePushProxy.SetConsumeLevel(level);
			m_playerDiscountLevel = level;
		}

		/// <summary>
		/// 判断是否需要出现优惠包
		/// </summary>
		/// <returns>true:在商店里面出现优惠包;false:优惠包消失</returns>
		public bool HaveDiscountInfo() {
			bool ret = false;
			int currentPageCount = GetPlayerEnterLevelSceneCount();
			// The integer overload excludes its upper bound, so the target is 3 or 4. It is drawn
			// again on each call, and the stored counter is reset to 0 only on a match.
			int targetCount = UnityEngine.Random.Range(3, 5);
			if (currentPageCount == targetCount) {
				ret = true;
				SetPlayerEntryLevelCount(0);
			}
			return ret;
		}

		/// <summary>
		/// 判断是否需要出现5星评论的弹窗
		/// </summary>
		/// <returns></returns>
		public bool IsNeedShowRatePopupLevel(int levelName) {
			// 如果当前玩家有进行过评价，那么在该进度走完之前不触发评价弹窗
			int lastRatedRecordLevel = GetUserRatedLevel();

			// 用户未通过第二关的时候，不显示评论信息
			// 要求第一次出现的时候关卡是固定的
			if (levelName < 3) {
				return false;
			}

			int finalFirstLevel = 3;
			int finalNewTargetLevelMod = 3;
			// Before any rating is recorded, the popup levels are 3, 6, 9 and so on. After a
			// record at 12, they become 22, 32, 42 and so on.
			if (lastRatedRecordLevel > 0) {
				finalNewTargetLevelMod = 10;
				finalFirstLevel = lastRatedRecordLevel + finalNewTargetLevelMod;
			}

			var lm = Singleton<LevelManager>.Instance;
			int lastLevelName = lm.GetLastLevelName();
			// The loop is bounded by the last level name, so candidates beyond that many steps are
			// never matched.
			for (int i = 1; i <= lastLevelName; i++) {
				int evaluateLevelName = finalFirstLevel + (i - 1) * finalNewTargetLevelMod;
				if (levelName == evaluateLevelName) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// 记录出现评论弹窗的关卡
		/// </summary>
		public void RecordUserRatedLevel(int levelName) {
			// Values of zero or below are ignored, and the stored level only moves upward. Each
			// increase is saved immediately.
			if (levelName <= 0) {
				return;
			}
			int lastRecordRatedLevel = GetUserRatedLevel();
			if (levelName > lastRecordRatedLevel) {
				Singleton<GameDataManager>.Instance.SetInt("RecordUserRatedLevel", levelName);
				Singleton<GameDataManager>.Instance.Save();
			}
		}

		/// <summary>
		/// 获取最近一次记录的评论弹窗关卡
		/// </summary>
		/// <returns></returns>
		public int GetUserRatedLevel() {
			return Singleton<GameDataManager>.Instance.GetInt("RecordUserRatedLevel");
		}

		/// <summary>
		/// 获取在未过评论关卡之前看视频能够繁殖的最大次数
		/// </summary>
		/// <returns></returns>
		public int GetPlayFreeVideoMaxCountByRate() {
			// A stored level of 0 means no rating popup has been recorded, which gives a limit of
			// 2. Any recorded level raises it to 9.
			bool enatbleRate = GetUserRatedLevel() != 0;
			return enatbleRate ? 9 : 2;
		}

		/// <summary>
		/// 获取游戏成功并且没有拉框用户观看视频的次数
		/// </summary>
		/// <returns></returns>
		public int GetContinuePlayVideoCount() {
			return Singleton<GameDataManager>.Instance.GetInt("RecordPlayVideoCount");
		}

		public void SetPlayVideoCount(int c)
		{
			Singleton<GameDataManager>.Instance.SetInt("RecordPlayVideoCount", c);
		}

		/// <summary>
		/// The count is read, incremented, stored and then returned. Reading 4, for example, stores
		/// and returns 5.
		/// </summary>
		public int IncreasePlayVideoCount()
		{
			var t = GetContinuePlayVideoCount() + 1;
			SetPlayVideoCount(t);
			return t;
		}

		/// <summary>
		/// 设置玩家进入过关卡场景的次数
		/// </summary>
		/// <param name="c">The c.</param>
		public void SetPlayerEntryLevelCount(int c) {
			Singleton<GameDataManager>.Instance.SetInt("PlayerEntryLevelCount", c);
		}

		/// <summary>
		/// 获取玩家进入关卡场景的次数
		/// </summary>
		/// <returns>The player enter level scene count.</returns>
		public int GetPlayerEnterLevelSceneCount() {
			return Singleton<GameDataManager>.Instance.GetInt("PlayerEntryLevelCount");
		}


		public int GetPlayCount()
		{
			return Singleton<GameDataManager>.Instance.GetInt(GameDataManager.Keys.PlayCount);
		}

		/// <summary>
		/// 增加玩家总体游戏局数
		/// </summary>
		/// <returns></returns>
		public int IncreasePlayCount() {
			var t = GetPlayCount() + 1;
			Singleton<GameDataManager>.Instance.SetInt(GameDataManager.Keys.PlayCount, t);
			return t;
		}

		/// <summary>
		/// Each of the three currencies gets its configured default amount by name, overwriting
		/// whatever the inventory held.
		/// </summary>
		private void InitInventory() {
			if (!m_isFirstTimePlay) {
				return;
			}
			var items = Singleton<ResourceManager>.Instance.m_gameItemInfo;
			var itemInfo = items.GetItemInfo(GameItem.Type.Coin);
			m_inventory.SetItem(itemInfo.m_name, itemInfo.m_defaultAmount);

			itemInfo = items.GetItemInfo(GameItem.Type.Gem);
			m_inventory.SetItem(itemInfo.m_name, itemInfo.m_defaultAmount);

			itemInfo = items.GetItemInfo(GameItem.Type.Heart);
			m_inventory.SetItem(itemInfo.m_name, itemInfo.m_defaultAmount);
		}

		/// <summary>
		/// Items with no info or an unlock level of 0 or below count as always unlocked. Other
		/// items depend on the boolean stored under their key.
		/// </summary>
		public bool IsItemUnlocked(GameItem.Type itemType) {
			var items = Singleton<ResourceManager>.Instance.m_gameItemInfo;
			var itemInfo = items.GetItemInfo(itemType);
			if (itemInfo == null || itemInfo.m_unlockLevel <= 0) {
				return true;
			}
			string itemKey = GameItemUtil.GetItemLockedKey(itemType);
			return Singleton<GameDataManager>.Instance.GetBool(itemKey);
		}

		/// <summary>
		/// Returns false for always-unlocked items and for items already unlocked. Otherwise it
		/// grants the default amount, persists the unlocked flag and raises OnGameItemUnlocked.
		/// </summary>
		public bool UnlockItem(GameItem.Type itemType) {
			var items = Singleton<ResourceManager>.Instance.m_gameItemInfo;
			var itemInfo = items.GetItemInfo(itemType);
			if (itemInfo == null || itemInfo.m_unlockLevel <= 0) {
				return false;
			}
			string itemKey = GameItemUtil.GetItemLockedKey(itemType);
			bool isUnlocked = Singleton<GameDataManager>.Instance.GetBool(itemKey);
			if (isUnlocked) {
				return false;
			}
			
			m_inventory.SetItem(itemType, itemInfo.m_defaultAmount);

			Singleton<GameDataManager>.Instance.SetBool(itemKey, true);

			GameEvent.OnGameItemUnlocked(itemType);

			return true;
		}

		public void ConsumeUnusedGameItems() {
			// Walks every enum value from Coin up to, but not including, Num. It sets each item
			// except Coin that has a positive count to zero.
			for (GameItem.Type type = GameItem.Type.Coin; type < GameItem.Type.Num; type++) {
				// 初始货币不消费
				if (type == GameItem.Type.Coin) {
					continue;
				}
				int amount = m_inventory.GetItemCount(type);
				if (amount <= 0) {
					continue;
				}
				m_inventory.SetItem(type, 0);
			}
		}
	}

	/// <summary>
	/// Tracks remaining unlimited-health time in seconds and a mode flag. The flag is set by the
	/// countdown coroutine's start and end hooks, or directly by OnInit.
	/// </summary>
	class PlayerHealth
	{

		public void OnInit()
		{
			IsUnlimitedHealthMode = true;
			RestoreUnlimitedTime();
		}

		public float m_unlimitHealthTime { get; protected set; }
        
		
		public bool IsUnlimitedHealthMode {get; protected set;}

		public void OnPurchaseUnlimitedHealth()
		{
			// Each purchase adds 7200 seconds, which is two hours, to whatever time remains.
			m_unlimitHealthTime += 7200.0f;
			StartUnlimitedHealthMode();
		}
		public void StartUnlimitedHealthMode()
		{
			// No new coroutine starts while the mode flag is already set or when no time remains.
			// This prevents two countdowns from running at once.
			if (IsUnlimitedHealthMode || m_unlimitHealthTime <= 0.0f) {
				return;
			}
			MainThreadDispatcher.StartCoroutine(_UnlimitedHealthModeDaemon());
		}

		IEnumerator _UnlimitedHealthModeDaemon()
		{
			OnStartUnlimitedHealthMode();
			// The countdown subtracts unscaled frame time once per frame, so it keeps running
			// while Time.timeScale is zero. It clears the mode once the time reaches zero or
			// below.
			while (m_unlimitHealthTime > 0.0f) {
				m_unlimitHealthTime -= Time.unscaledDeltaTime;
				yield return null;
			}
			OnEndUnlimitedHealthMode();
		}

		public void OnStartUnlimitedHealthMode()
		{
			IsUnlimitedHealthMode = true;
		}

		public void OnEndUnlimitedHealthMode()
		{
			IsUnlimitedHealthMode = false;
		}

		public void SaveUnlimitedTime()
		{
			// Stores the remaining seconds under the same key that OnInit reads back through
			// RestoreUnlimitedTime.
			Singleton<GameDataManager>.Instance.SetFloat(GameDataManager.Keys.UnlimitedLifeTime, m_unlimitHealthTime);
		}

		private void RestoreUnlimitedTime()
		{
			m_unlimitHealthTime = Singleton<GameDataManager>.Instance.GetFloat(GameDataManager.Keys.UnlimitedLifeTime);
		}
	}
}
