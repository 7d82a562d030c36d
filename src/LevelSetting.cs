/// <summary>
/// Plain data pair holding a level's numeric name and its game type.
/// </summary>
public class LevelSetting 
{
    public int name;
    public GameType type;
}
