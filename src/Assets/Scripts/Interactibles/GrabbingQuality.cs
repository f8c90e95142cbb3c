//道具品质，决定识别文字的颜色
public enum GrabbingQuality
{
    /// <summary>
    /// Declaration order gives the numbers: Normal is 0 and Red is 5.
    /// </summary>
    Normal,
    Green,
    Blue,
    Purple,
    Orange,
    Red
}
