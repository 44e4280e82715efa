/*
 * Wraps a localized system-message asset loaded from Resources; Get maps a MES_SYS value to its
 * integer index in that asset.
 */
using UnityEngine;

public class MesSysTable : MesSysTableBase {

	private static LocalizeText localizeText;

	public static void	InitInstance () {
		m_mess = null;

	}

	public static void	Release()
	{
		m_mess = null;
	}

	public static void	Load()
	{
		localizeText = Resources.Load<LocalizeText>(GameDefine.RESOURCE_ROOT + "Table/mes_sys_mes");
	}

	public static string Get( MES_SYS index )
	{
		if( index == MES_SYS.ID_DUMMY )
		{
			if( m_mess == null || m_mess.Length >= (int)index )
				return( "dummy" );
		}
		// Load must have run first; the enum's integer value is the text index.
		return localizeText.GetText((int)index);
	}

	private static string[] m_mess = null;
}
