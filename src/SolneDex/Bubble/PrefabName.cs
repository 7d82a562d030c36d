namespace SolneDex.Bubble
{
    /// <summary>
    /// Index into PoolablePrefabDB's list, so the order must match that list.
    /// </summary>
    public enum PrefabName
    {
        AlphaPlane,
        AssimilateSkillEffect,
        SfxSound,
        AwardEffect,
        Balloon,
        VisualEffect_Award,
        VisualEffect_Award10,
        VisualEffect_Lightning,
        SpineMouse,
        SpineRabbit,
        SpineOwl,
        VisualEffect_Assimilate,
        VisualEffect_Balloon,
    }
}
