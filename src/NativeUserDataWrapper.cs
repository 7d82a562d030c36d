using SolneDex.Bubble;

/// <summary>
/// Reads the user data the native side shares with the game: the saved life count.
/// </summary>
public class NativeUserDataWrapper
{
    public class UserData
    {
        /// <summary>
        /// A player with no saved count holds the maximum.
        /// </summary>
        public int GetLifeCount()
        {
            return Singleton<GameDataManager>.Instance.GetInt(GameDataManager.Keys.LifeCount, LocalPushManager.MAX_HEALTH);
        }
    }

    private static NativeUserDataWrapper _instance;

    public static NativeUserDataWrapper Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new NativeUserDataWrapper();
            }
            return _instance;
        }
    }

    public UserData m_userData = new UserData();
}
