/// <summary>
/// What a draw costs (GachaData.needType): 1 coin, 0 point. GachaScene sets it from an int and
/// compares it with ints, so it converts to and from int.
/// </summary>
public struct GachaKind
{
	private int m_value;

	public static implicit operator GachaKind(int value)
	{
		GachaKind kind;
		kind.m_value = value;
		return kind;
	}

	public static implicit operator int(GachaKind kind)
	{
		return kind.m_value;
	}
}
