namespace SolneDex.Bubble.Audio
{
    /// <summary>
    /// Each name is the sound event AudioManager posts; values stay within 1..63.
    /// </summary>
    public enum SfxSoundType
    {
        Sfx_Generic_Button_1 = 1,
        Sfx_Generic_Button_2,
        Sfx_Explosion,
        Sfx_Extra_Bubble_Hit,
        Sfx_Game_Lose,
        Sfx_Game_Win,
        Sfx_Get_Star,
        Sfx_Lightning,
        Sfx_Skill_Assimilate,
        Sfx_Win_Star_Down,
        Sfx_Wall_Bounce,
        Sfx_Bucket_Bounce,
        Sfx_Bucket_Plop,
    }
}
