/// <summary>
/// The panel of a draw (GachaPanelData.panelType): 1 point, 2 coin, 3 event. GachaScene sets it from
/// an int, and GachaNode and GachaSelector build sprite names from it with {0:D2}, so it converts from int and formats
/// as its number.
/// </summary>
public struct GachaPanelType : System.IFormattable
{
	private int m_value;

	public static implicit operator GachaPanelType(int value)
	{
		GachaPanelType type;
		type.m_value = value;
		return type;
	}

	public string ToString(string format, System.IFormatProvider formatProvider)
	{
		return m_value.ToString(format, formatProvider);
	}
}
