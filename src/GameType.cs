/// <summary>
/// Kind of a level in LevelSetting; no level sets one.
/// </summary>
public enum GameType
{
}
