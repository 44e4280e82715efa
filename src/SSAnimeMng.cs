using UnityEngine;

//------------------------------------
//SpriteStudioアニメ管理
//------------------------------------
public class SSAnimeMng : ResourcesMng<SSAnimeMng, GameObject>
{
	public SSAnimeMng()
	{
		// Up to 32 animation prefabs can be held at the same time.
		WORK_MAX = 32;
	}

	public SSAControler Instantiate(int index)
	{
		return Instantiate(index, null);
	}

	/// <summary>
	/// Makes an instance of the loaded animation under parent and returns its controler, added
	/// when the prefab has none; null for index -1.
	/// </summary>
	public SSAControler Instantiate(int index, Transform parent)
	{
		if( index != -1 ){
			//生成
			GameObject obj = (GameObject)Object.Instantiate( GetData( index ) );
			obj.transform.SetParent( parent, false );
			SSAControler cont = obj.GetComponent<SSAControler>();
			if( cont == null ){
				cont = obj.AddComponent<SSAControler>();
			}
			return cont;
		}
		return null;
	}
}
