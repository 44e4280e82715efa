/*
 * Info-object enums plus a struct pairing a kind, GameObject and parameter strings.
 */
using UnityEngine;

public enum E_INFO_IMG_TAG
{
	IMG_NAME = 0,
	JUMP,
	PARAM,
	MAX,
}

public enum E_INFO_OBJ_TYPE
{
	TEXT = 0,
	IMG,
	MAX,
}

public struct INFO_OBJ_PARAM
{
	public E_INFO_OBJ_TYPE	type;
	public GameObject		obj;
	public string[]			paramStr;
}
