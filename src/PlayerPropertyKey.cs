/*
 * Keeps one list of string keys for stored player settings, timers and flags, so every reader and
 * writer uses the same text. They are static readonly fields, so their values are read at run time
 * rather than copied into calling code as const values would be.
 */
using UnityEngine;

public class PlayerPropertyKey
{
    public static readonly string MUSIC_MUTE_KEY = "MusicMuteKey";
    public static readonly string SOUNED_EFFECT_MUTE_KEY = "SoundEffectMuteKey";

    public static readonly string MAP_SCROLL_POS_KEY = "MapScrollPosKey";

    public static readonly string GAME_STORY_LINE_KEY = "GameStoryLineKey";

    public static readonly string HEART_COUNT_DOWN_TIME_KEY = "HeartCountDownTimeKey";

    public static readonly string LUCKRoll_COUNT_DOWN_TIME_KEY = "LuckyRollCountDownTimeKey";//转盘倒计时时间
    public static readonly string LUCKRoll_COUNT_DOWN_OVER_KEY = "LuckyRollCountDownOverKey";//转盘倒计时是否完成

    public static readonly string DISCOUNT_INFO_OVERTIME_KEY = "DiscountInfoOverTimeKey";//优惠信息截至时间

    //===各个管理器存储倒计时的key===
    public static readonly string DISCOUNT_INFO_COUNTDOWN_KEY = "DiscountInfoCountDownKey";//优惠管理器倒计时key

    //===IAP推送相关===
    public static readonly string FROM_PUSH_LANCHER_KEY = "FromPushTypeKey";//区分游戏是从推送通知进来的key

}
