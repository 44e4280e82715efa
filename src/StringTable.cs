/*
 * Lazily creates one shared instance holding 115 string slots; Get returns the slot at the enum's
 * integer value.
 */
using UnityEngine;

public class StringTable
{
    private string[] m_data = new string[115];

    private static StringTable instance;

    public static StringTable Instance
    {
        get
        {
            if (instance == null) instance = new StringTable();
            return instance;
        }
    }

    public static string Get(STR_INDEX index)
    {
        return Instance.m_data[(int)index];
    }
}
