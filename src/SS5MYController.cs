/*
 * Wraps a SpriteStudio parts-root component on this same object so callers can play, stop, pause
 * and retime its animation, swap its textures, hide parts by name and attach prefabs to named
 * parts. Every public method first fetches the root through GetPartsRoot and returns early, or
 * returns a fallback value, when it is absent. Part lookups walk the root's transform hierarchy
 * depth-first by recursion. Start stops the animation, so it stays still until AnimationPlay is
 * called.
 */
using UnityEngine;

public class SS5MYController : MonoBehaviour {
	// Use this for initialization
	void Start () {
		AnimationStop();
	}

	private Script_SpriteStudio_PartsRoot GetPartsRoot()
	{
		// Looks on this object only, not its children, and logs the error on every call that finds
		// nothing.
		Script_SpriteStudio_PartsRoot rootScript = gameObject.transform.GetComponent<Script_SpriteStudio_PartsRoot>();
		if(rootScript == null)
		{
			Debug.LogError("parts root not found");
		}
		return rootScript;
	}

	public void SetPartsDisp(string name, bool enable, bool child = true)
	{
		Script_SpriteStudio_PartsRoot rootScript;
		if((rootScript = GetPartsRoot()) == null)
		{
			return;
		}
		_SetPartsDisp(name, enable, rootScript.gameObject, child);
	}

	private void _SetPartsDisp(string name, bool enable, GameObject gameObject, bool child, bool forceChange = false)
	{
		// Matching is by substring, so a name like "arm" hits both "arm_L" and "upperarm";
		// SetPartsDisp never passes forceChange, so only matching objects change.
		if(forceChange || gameObject.name.IndexOf(name) != -1)
		{
			Script_SpriteStudio_Triangle2 triangleScript = gameObject.GetComponent<Script_SpriteStudio_Triangle2>();
			if(null != triangleScript)
			{
				triangleScript.HideSetForce(enable ,child, false);
			}

			Script_SpriteStudio_PartsNULL nullScript = gameObject.GetComponent<Script_SpriteStudio_PartsNULL>();
			if(null != nullScript)
			{
				nullScript.HideSetForce(enable, child, false);
			}
		}

		// Recursion continues below a match, so every matching object in the subtree is changed,
		// the root itself included.
		int childNum = gameObject.transform.childCount;
		for(int i = 0; i < childNum; i++)
		{
			_SetPartsDisp(name, enable, gameObject.transform.GetChild(i).gameObject, child, forceChange);
		}

		return;
	}



	public int ChangeTexture( int materialIndex, Texture2D tex )
	{
		Material	matMix = null;
		Material	matAdd = null;
		Material	matSub = null;
		Material	matMul = null;
		Script_SpriteStudio_PartsRoot rootScript;
		if((rootScript = GetPartsRoot()) == null)
		{
			return 1;
		}

		Debug.Log("Create Material");
		// Four new materials are built on every call, one per blend shader looked up by name.
		matMix = new Material( Shader.Find("Custom/SpriteStudio5/Mix") );
		matAdd = new Material( Shader.Find("Custom/SpriteStudio5/Add") );
		matSub = new Material( Shader.Find("Custom/SpriteStudio5/Sub") );
		matMul = new Material( Shader.Find("Custom/SpriteStudio5/Mul") );
		// Non-zero codes tell the caller what failed: 1 for a missing root, then 200 to 203 for
		// the MIX, ADD, SUB and MUL materials in that order.
		if(!matMix)
		{
			return 200;
		}
		if(!matAdd)
		{
			return (201);
		}
		if(!matSub)
		{
			return (202);
		}
		if(!matMul)
		{
			return (203);
		}
		matMix.mainTexture = matMul.mainTexture = matSub.mainTexture = matAdd.mainTexture = tex;
		
		// The table gives each material index a block of TERMINATOR slots, one per blend type, at
		// materialIndex * TERMINATOR + blend type; for index 2, all four writes land in the block
		// that starts at 2 * TERMINATOR.
		rootScript.TableMaterial[ (materialIndex * (int)Define_SpriteStudio.BlendType.TERMINATOR) + ((int)Define_SpriteStudio.BlendType.MIX) ] = matMix;
		rootScript.TableMaterial[ (materialIndex * (int)Define_SpriteStudio.BlendType.TERMINATOR) + ((int)Define_SpriteStudio.BlendType.ADD) ] = matAdd;
		rootScript.TableMaterial[ (materialIndex * (int)Define_SpriteStudio.BlendType.TERMINATOR) + ((int)Define_SpriteStudio.BlendType.SUB) ] = matSub;
		rootScript.TableMaterial[ (materialIndex * (int)Define_SpriteStudio.BlendType.TERMINATOR) + ((int)Define_SpriteStudio.BlendType.MUL) ] = matMul;

		return(0);
	}

	public int ChangeTexture( int materialIndex, Sprite spr )
	{
		// Passes the sprite's whole texture, not its rect, so a sprite packed in an atlas applies
		// the full atlas.
		return ChangeTexture(materialIndex, spr.texture);
	}

	//アニメーションのスタート
	public void AnimationPlay(string animationName, int timesPlay = -1, int frameInitial = -1, float rate = 0.0f, int startOffset = int.MaxValue, int endOffset = int.MaxValue)
	{
		int animationNo = 0;
		Script_SpriteStudio_PartsRoot rootScript;
		if((rootScript = GetPartsRoot()) == null)
		{
			return;
		}
		//animationNameからanimationNoを取得する。じゃないと再生されない
		animationNo = rootScript.AnimationGetIndexNo(animationName);
		// The default arguments are forwarded unchanged, with empty label strings around the start
		// and end offsets.
		rootScript.AnimationPlay(animationNo, timesPlay, frameInitial, rate, Script_SpriteStudio_PartsRoot.PlayStyle.NO_CHANGE, string.Empty, startOffset, string.Empty, endOffset);
	}

	//アニメーションストップ
	public void AnimationStop()
	{
		Script_SpriteStudio_PartsRoot rootScript;
		if((rootScript = GetPartsRoot()) == null)
		{
			return;
		}
		rootScript.AnimationStop();
	}

	//アニメーションポーズ
	public void AnimationPause(bool flag)
	{
		Script_SpriteStudio_PartsRoot rootScript;
		if((rootScript = GetPartsRoot()) == null)
		{
			return;
		}
		rootScript.AnimationPause(flag);
	}

	//アニメーションフラグ取得
	public bool IsAnimationPlay()
	{
		Script_SpriteStudio_PartsRoot rootScript;
		if((rootScript = GetPartsRoot()) == null)
		{
			return false;
		}
		return rootScript.AnimationCheckPlay();
	}

	//アニメーションポーズフラグ取得
	public bool IsAnimationPause()
	{
		Script_SpriteStudio_PartsRoot rootScript;
		if((rootScript = GetPartsRoot()) == null)
		{
			return false;
		}
		return rootScript.AnimationCheckPause();
	}

	//指定パーツに指定オブジェクトをAddする
	public void addObject(GameObject prefab, string partsName = null)
	{
		Script_SpriteStudio_PartsRoot rootScript;
		if((rootScript = GetPartsRoot()) == null)
		{
			return;
		}

		GameObject obj = getParts(partsName);
		if(obj == null)
		{
			Debug.LogError("\""+partsName+"\" is Not Found");
			return;
		}

		// The instance is created at the part's world position and rotation and then parented, so
		// it starts on the part and follows it afterwards.
		GameObject newObject = GameObject.Instantiate(prefab, obj.transform.position, obj.transform.rotation) as GameObject;
		newObject.transform.parent = obj.transform;
	}

	//アニメーションの再生速度を変更する
	public void SetAnimationSpeed(float rate)
	{
		Script_SpriteStudio_PartsRoot rootScript;
		if((rootScript = GetPartsRoot()) == null)
		{
			return;
		}
		// Changes speed by replaying the current animation number and play count from the frame
		// after FrameNoNow with the new rate; the offsets int.MinValue and int.MaxValue are passed
		// as they are.
		rootScript.AnimationPlay(rootScript.AnimationNo, rootScript.PlayTimes, ((int)rootScript.FrameNoNow + 1),
		                         rate, Script_SpriteStudio_PartsRoot.PlayStyle.NO_CHANGE, string.Empty,
		                         int.MinValue, string.Empty,
		                         int.MaxValue);
	}

	public void SetOpacity(float opacity)
	{
		Script_SpriteStudio_PartsRoot rootScript;
		if((rootScript = GetPartsRoot()) == null)
		{
			return;
		}
		//常に再生しているアニメーションがある場合はそれがRateOpacityを上書きするので注意
		rootScript.RateOpacity = opacity;
	}

	/// <summary>
	/// 指定名称のパーツを渡す、無かったらnullを渡す
	/// </summary>
	/// <param name="partsName">Parts name.</param>
	private GameObject getParts(string partsName)
	{
		Script_SpriteStudio_PartsRoot rootScript;
		if((rootScript = GetPartsRoot()) == null)
		{
			return null;
		}
		return _getParts(partsName, rootScript.gameObject);
	}
	
	private GameObject _getParts(string partsName, GameObject gameObject)
	{
		GameObject ret = null;

		// Exact name match, unlike _SetPartsDisp; the root is tested first, then children
		// depth-first, and the first hit ends the search.
		if(gameObject.name == partsName)
		{
			return gameObject;
		}
		
		int childNum = gameObject.transform.childCount;
		for(int i = 0; i < childNum; i++)
		{
			ret = _getParts(partsName, gameObject.transform.GetChild(i).gameObject);
			if(ret != null)
			{
				break;
			}
		}
		return ret;
	}

}
