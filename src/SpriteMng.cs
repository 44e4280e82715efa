using UnityEngine;
using Ionic.Zip;

/// <summary>
/// スプライト管理
/// </summary>
public class SpriteMng : ResourcesMng<SpriteMng, Sprite>
{
    public SpriteMng()
    {
        WORK_MAX = 512;
    }

	/// <summary>
	/// 差し替え
	/// </summary>
	/// <param name="objName"></param>
	/// <param name="spriteName"></param>
	/// <returns></returns>
	public GameObject ChangeLoadSprite(string objName, string spriteName = "")
    {
        // An empty spriteName means the sprite has the same name as the object.
        if( spriteName == string.Empty )
        {
            spriteName = objName;
        }
        // GameObject.Find only sees active objects. The object must also carry a SpriteRenderer.
        GameObject obj = GameObject.Find(objName);
        obj.GetComponent<SpriteRenderer>().sprite = GetData( Load(spriteName, -1) );
        return obj;
    }
	/// <summary>
	/// 差し替え かつ zipから
	/// </summary>
	/// <param name="objName"></param>
	/// <param name="fileName"></param>
	/// <param name="spriteName"></param>
	/// <returns></returns>
    public GameObject ChangeLoadSprite(string objName, string fileName, string spriteName)
    {
        // In the zip variant, an empty spriteName also falls back to objName, not fileName.
        if (spriteName == string.Empty)
        {
            spriteName = objName;
        }
        GameObject obj = GameObject.Find(objName);
        obj.GetComponent<SpriteRenderer>().sprite = GetData(LoadPack(fileName,spriteName, -1));
        return obj;
    }
}	
