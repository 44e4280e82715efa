/*
 * Wraps a SpriteStudio parts root found on this object or, failing that, on a child, and keeps it
 * stopped until it is ready. Update waits for the root's MainLoopCount to become positive, then
 * marks the controller ready and stops the animation once. Until then Play, Stop, Pause and
 * SetOnCompletate return without effect. IsPlaying, IsPause and ChangeTexture skip that check and
 * use the root directly.
 */
using UnityEngine;

public class SSAControler : MonoBehaviour {
	
	//ScriptRotSS5MY取得用
	private Script_SpriteStudio_PartsRoot m_ScriptRoot;
	/// <summary>
	/// Becomes true once, in Update; the guarded methods ignore every call made before then.
	/// </summary>
	public bool m_isReadiness;
	
	private void Awake()
	{
		//子コンポーネントからScriptを取得しておく
		m_ScriptRoot = GetComponent<Script_SpriteStudio_PartsRoot>();
		if(m_ScriptRoot == null)
		{
			m_ScriptRoot = GetComponentInChildren<Script_SpriteStudio_PartsRoot>();
		}
		//最初の一回はStopする（勝手に動かないように）
		m_isReadiness = false;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		//AwakeではなぜかMainLoopを取れないのでUpadateで一回だけStop。これで意図せず動いたりはしない。
		if(!m_isReadiness && m_ScriptRoot != null && 0 < m_ScriptRoot.MainLoopCount)
		{
			m_isReadiness = true;
			Stop();
		}
	}
	
	public void Play(int count=0)
	{
		if(!m_isReadiness)
		{
			return;
		}

		// The count argument is ignored; the root is always asked for animation -1, one play,
		// initial frame -1 and rate 0, with offsets spanning int.MinValue to int.MaxValue.
		m_ScriptRoot.AnimationPlay(-1,1,-1,0.0f,Script_SpriteStudio_PartsRoot.PlayStyle.NO_CHANGE, string.Empty,int.MinValue, string.Empty,int.MaxValue);
	}
	
	public void SetOnCompletate(System.Action comp)
	{
		if(!m_isReadiness)
		{
			return;
		}
		// Replaces any earlier callback; the delegate calls comp and then always returns true.
		m_ScriptRoot.FunctionPlayEnd = (o) => {
			comp();
			return true;
		};
	}
	
	public void Stop()
	{
		if(!m_isReadiness)
		{
			return;
		}
		m_ScriptRoot.AnimationStop();
	}
	
	public bool IsPlaying()
	{
		return m_ScriptRoot.AnimationCheckPlay();
	}
	
	public void Pause()
	{
		if(!m_isReadiness)
		{
			return;
		}
		// Passes the opposite of the current pause state, so repeated calls alternate between
		// pausing and resuming.
		m_ScriptRoot.AnimationPause(!IsPause());
	}
	
	public bool IsPause()
	{
		return m_ScriptRoot.AnimationCheckPause();
	}


	public int ChangeTexture( int materialIndex, Texture2D tex )
	{
		Material	mat;

		// Edits the four existing blend materials in place instead of creating new ones, so
		// anything else holding these Material objects also sees the new texture; writing mat back
		// stores the same reference.
		mat = m_ScriptRoot.TableMaterial[ ( materialIndex * (int)Define_SpriteStudio.BlendType.TERMINATOR ) + ( int )Define_SpriteStudio.BlendType.MIX ];
		mat.mainTexture = tex ;
		m_ScriptRoot.TableMaterial [ ( materialIndex * (int)Define_SpriteStudio.BlendType.TERMINATOR ) + ( int )Define_SpriteStudio.BlendType.MIX ] = mat;

		mat = m_ScriptRoot.TableMaterial[ ( materialIndex * (int)Define_SpriteStudio.BlendType.TERMINATOR ) + ( int )Define_SpriteStudio.BlendType.ADD ];
		mat.mainTexture = tex ;
		m_ScriptRoot.TableMaterial[ ( materialIndex * (int)Define_SpriteStudio.BlendType.TERMINATOR ) + ( int )Define_SpriteStudio.BlendType.ADD ] = mat;

		mat = m_ScriptRoot.TableMaterial[ ( materialIndex * (int)Define_SpriteStudio.BlendType.TERMINATOR ) + ( int )Define_SpriteStudio.BlendType.SUB ];
		mat.mainTexture = tex ;
		m_ScriptRoot.TableMaterial[ ( materialIndex * (int)Define_SpriteStudio.BlendType.TERMINATOR ) + ( int )Define_SpriteStudio.BlendType.SUB ] = mat;

		mat = m_ScriptRoot.TableMaterial[ ( materialIndex * (int)Define_SpriteStudio.BlendType.TERMINATOR ) + ( int )Define_SpriteStudio.BlendType.MUL ];
		mat.mainTexture = tex ;
		m_ScriptRoot.TableMaterial[ ( materialIndex * (int)Define_SpriteStudio.BlendType.TERMINATOR ) + ( int )Define_SpriteStudio.BlendType.MUL ] = mat;

		return(0);
	}

}
