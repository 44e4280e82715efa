using UnityEngine;

/// <summary>
/// 言語別テキストのアセット
/// System messages of one language, indexed by MES_SYS (MesSysTable loads it from
/// RESOURCE_ROOT + "Table/mes_sys_mes").
/// </summary>
public class LocalizeText : ScriptableObject
{
	public string[] m_textList;

	public string GetText(int index)
	{
		return m_textList[index];
	}
}
