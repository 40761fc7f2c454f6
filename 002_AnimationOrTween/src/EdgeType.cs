/// <summary>
/// Edge directions plus none, numbered 0 to 3 in declaration order.
/// </summary>
public enum EdgeType
{
    left,right,dowm,none
}
