//交互方式
public enum InteractTypes
{
    /// <summary>
    /// By declaration order, E is 0, HoldingE 1, G 2 and HoldingG 3.
    /// </summary>
    E,
    HoldingE,
    G,
    HoldingG
}
