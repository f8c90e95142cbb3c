//导弹导航方式：悬停到目标位置，或追击目标
public enum MissleNavTypes
{
    /// <summary>
    /// Hover is 0, so a field left unset reads as Hover.
    /// </summary>
    Hover,
    Strike
}
