/*
 * Turns game moments into analytics events. Each method passes a fixed event name and its
 * arguments straight to FAUFacade.LogEvent, which puts the name first and calls the native
 * logEvent. As a Singleton it is reached through Instance, which finds or creates it on first use.
 */
namespace SolneDex.Analytics
{
    /// <summary>
    /// The game's analytics events: level progress, item use and rewards, and named UI events.
    /// </summary>
    public class GameAnalyticsManager : Singleton<GameAnalyticsManager>
    {
        public enum EventName
        {
            event_fun_dialog_clk_rate,
            event_start_game_open_giftbox,
        }

        public void SetPlayerMaxLevel(int levelName)
        {
            FAUFacade.LogEvent("player_max_level", levelName);
        }

        public void OnEvent(EventName eventName)
        {
            // The enum member's own name is sent as the event name, so renaming a member changes
            // the event that is logged.
            FAUFacade.LogEvent(eventName.ToString());
        }

        public void EntryLevel(int levelName)
        {
            FAUFacade.LogEvent("level_start", levelName);
        }

        public void PassLevel(int levelName)
        {
            FAUFacade.LogEvent("level_pass", levelName);
        }

        public void FailLevel(int levelName)
        {
            FAUFacade.LogEvent("level_fail", levelName);
        }

        public void UseProp(string itemName, int amount, int unitPrice)
        {
            // Arguments reach the native side in this order: item, amount, unit price.
            FAUFacade.LogEvent("use_prop", itemName, amount, unitPrice);
        }

        public void ExtraBonus(string itemName, int amount, int unitPrice, int source)
        {
            FAUFacade.LogEvent("extra_bonus", itemName, amount, unitPrice, source);
        }
    }
}
