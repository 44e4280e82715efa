/*
 * Plays BGM, sound effects and voice through AudioSources added to its own GameObject: one for BGM
 * and sixteen each for SE and voice. Clips come from three nested SoundListMng subclasses, one per
 * category; each is loaded by name and fetched with GetData before it plays. Every frame, Update
 * reapplies mute flags and volumes, each volume being a manager-level factor times a
 * GameWork.SoundData setting. Update also rewinds the BGM to the positions BgmLoop returns for the
 * current track. playBgmName, m_pauseBGM and m_stopTween together decide whether that loop logic
 * restarts the track.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    public class SEListMng : SoundListMng<SEListMng>
    {
        void Awake()
        {
            // WORK_MAX and m_rootDirName are assigned before base.Awake() runs, so anything the
            // base reads there already sees these values; the BGM and voice lists follow the same
            // order.
            WORK_MAX = 32;
            m_rootDirName = "Sound/SE/";
            base.Awake();
        }
    }
    public class BGMListMng : SoundListMng<BGMListMng>
    {
        void Awake()
        {
            WORK_MAX = 2;
            m_rootDirName = "Sound/BGM/";
            base.Awake();
        }
    }
    public class VoiceListMng : SoundListMng<VoiceListMng>
    {
        void Awake()
        {
            WORK_MAX = 32;
            m_rootDirName = "Sound/VOICE/";
            base.Awake();
        }
    }
    //=========================================================================
	//
    //=========================================================================
    private AudioSource BGMsource;
    //BGMのループデータ
    private BGM_LOOP BgmLoop = new BGM_LOOP();

    /// <summary>
    /// Sixteen sources per category cap how many effects or voices overlap; once all are busy,
    /// PlaySE and PlayVoice reuse the source furthest into its clip.
    /// </summary>
    private AudioSource[] SEsources = new AudioSource[16];
    private AudioSource[] VoiceSources = new AudioSource[16];

    //エリアによって次のBGMが決まるのでBGM名は記憶しておく(ロード、ループのキーワードのために)
    string playBgmName = string.Empty;
    // PauseBGMで一時停止中か
    private bool m_pauseBGM = false;
    // StopBGMのフェード
    private GoTween m_stopTween = null;

    //=========================================================================
    //
    //=========================================================================
    private float m_volumeBGM = 1.0f;    
	/// <summary>
	/// The three volume properties are named by string in the floatProp calls below, so a rename
	/// must update those strings too.
	/// </summary>
	public float volumeBGM
	{
		get{ return m_volumeBGM; }
		set
		{
			m_volumeBGM = value;
		}
	}

    private float m_volumeVoice = 1.0f;
	public float volumeVoice
	{
		get{ return m_volumeVoice; }
		set
		{
			m_volumeVoice = value;
		}
	}
    private float m_volumeSE = 1.0f;
    public float volumeSE
    {
        get { return m_volumeSE; }
        set
        {
            m_volumeSE = value;
        }
    }

    //=========================================================================
    //
    //=========================================================================
    void Awake()
    {
        //自分以外のインスタンスだった時
        if (this != SoundManager.Instance)
        {
            //即自壊
            Destroy(this);
            // Destroy(this) takes effect later, so this return keeps a duplicate from adding
            // AudioSources in the meantime.
            return;
        }

        BGMsource = gameObject.AddComponent<AudioSource>();
        // PlayBGM later sets loop to false, leaving repetition to UpdateBgmLoop.
        BGMsource.loop = true;

        for (int i = 0; i < SEsources.Length; ++i)
        {
            SEsources[i] = gameObject.AddComponent<AudioSource>();
        }

        for (int i = 0; i < VoiceSources.Length; ++i)
        {
            VoiceSources[i] = gameObject.AddComponent<AudioSource>();
        }

        // Running it once here gives the new sources the stored mute and volume settings before
        // the first Update.
        UpdateVolume();
    }

    //=========================================================================
    //
    //=========================================================================
    void Start()
    {

    }

    //=========================================================================
    //
    //=========================================================================
    void Update()
    {
        //ループ処理を追加
        UpdateBgmLoop();

        // It is reapplied every frame so that changes to GameWork.SoundData or to the manager
        // volumes, including fades, reach the sources.
        UpdateVolume();
    }

    //=========================================================================
    // リリース
    //=========================================================================
    public void ReleaseBGM(){
        // Each release is forwarded to the matching list; ReleaseSE(level) uses AllReleaseLevel
        // with that level instead.
        BGMListMng.Instance.AllRelease();
    }
    public void ReleaseSE(){
        SEListMng.Instance.AllRelease();
    }
    public void ReleaseSE(int level)
    {
        SEListMng.Instance.AllReleaseLevel(level);
    }
    public void ReleaseVoice(){
        VoiceListMng.Instance.AllRelease();
    }

    //=========================================================================
    //
    //=========================================================================
    void UpdateVolume()
    {
        bool mute;        
        mute = GameWork.SoundData.m_MuteBGM;
        // Each assignment is guarded by a comparison, so a value is written only when it differs.
        if (BGMsource.mute != mute) BGMsource.mute = mute;
        mute = GameWork.SoundData.m_MuteSE;
        foreach (AudioSource source in SEsources)
        {
            if (source.mute != mute) source.mute = mute;
        }
        mute = GameWork.SoundData.m_MuteVoice;
        foreach (AudioSource source in VoiceSources)
        {
            if( source.mute != mute ){
                    source.mute = mute;
            }
        }

        float vol = 0f;
        // For example, a volumeBGM of 0.5 with a stored BGM volume of 0.8 gives the source 0.4.
        vol = volumeBGM * GameWork.SoundData.volumeBGM;
        if(BGMsource.volume != vol) BGMsource.volume = vol;

        vol = volumeSE * GameWork.SoundData.volumeSE;
        foreach (AudioSource source in SEsources)
        {
            if (vol != source.volume) source.volume = vol;
        }

        vol = volumeVoice * GameWork.SoundData.volumeVoice;
        foreach (AudioSource source in VoiceSources)
        {
            if (vol != source.volume) source.volume = vol;
        }
    }

    //=========================================================================
    //プログラムBGM---------------------------------------------------
    //=========================================================================
    void UpdateBgmLoop()
    {
        // A non-empty playBgmName keeps the track alive. Reaching the loop end, or the source
        // stopping for any reason other than PauseBGM, jumps back to the loop start and plays again.
        if( BGMsource.isPlaying ) m_pauseBGM = false;
        if( playBgmName.Length > 0 && !m_pauseBGM ){
            //ループ位置を超えたらループ位置に戻して再生
            if( BGMsource.time >= BgmLoop.GetBgmLoopPosEnd( playBgmName )
            || !BGMsource.isPlaying
             ){
                // Rewinds to the BgmLoop start for this name, so after the first pass only the
                // section from the loop start repeats.
                BGMsource.time = BgmLoop.GetBgmLoopPosStart( playBgmName );
                BGMsource.Play();
            }
        }
    }

    //=========================================================================
    // ロード
    //=========================================================================
    public void LoadBGM(string name)
    {
        // -1 is passed as the level, the same default that LoadSE and LoadVoice use.
        BGMListMng.Instance.Load(name, -1);
    }
    public IEnumerator LoadBGMAsync(string name)
    {
        IEnumerator coroutine = BGMListMng.Instance.LoadAsync(name, null, -1);
        // Runs LoadAsync to completion, then yields its last Current so that a caller such as
        // PlayBGMAsync can read the result from this enumerator.
        yield return StartCoroutine(coroutine);
        yield return coroutine.Current;
    }

    //=========================================================================
    // 再生
    //=========================================================================
    public void PlayBGM(int index, bool restart = false)
    {
        // An index with no clip returns without touching the current track or any pending fade.
        if (BGMListMng.Instance.GetData(index) == null)
        {
            return;
        }
        // Cancelling first stops an earlier StopBGM fade from stopping the new track when it
        // completes, and it restores volumeBGM to 1.
        CancelStopBGM();

        //同じなら再生中断させない
        if (BGMsource.clip != null && BGMsource.clip.name == BGMListMng.Instance.GetData(index).name)
        {
            // A clip with the same name keeps its playback: restart only rewinds to 0, and a
            // source that is not playing is started again.
            if (restart)
            {
                //先頭から再生
                Debug.Log("BGM restart");
                BGMsource.time = 0;
            }
            if (!BGMsource.isPlaying)
            {
                Debug.Log("BGM replay");
                BGMsource.Play();
            }
            return;
        }

        BGMsource.Stop();
        BGMsource.clip = BGMListMng.Instance.GetData(index);
        playBgmName = BGMsource.clip.name;
        BGMsource.time = 0;
        // With looping off, the source stops at the clip's end and UpdateBgmLoop restarts it at
        // the loop start.
        BGMsource.loop = false;
        BGMsource.Play();
		// Resets the manager-level factor, overriding any level left by FadeVolumeBGM.
		volumeBGM = 1.0f;
    }

    //string対応
    public void PlayBGM(string name, bool restart = false)
    {
        // Loads synchronously by name before the lookup, so a clip that was never loaded still
        // plays if this load succeeds.
        LoadBGM(name);
        AudioClip data = BGMListMng.Instance.GetData(name);
        if (data == null)
        {
            return;
        }
        CancelStopBGM();

        //同じなら再生中断させない
        if( BGMsource.clip != null && BGMsource.clip.name == data.name )
        {
            if (restart)
            {
                //先頭から再生
                Debug.Log("BGM restart");
                BGMsource.time = 0;
            }
            if (!BGMsource.isPlaying)
            {
                Debug.Log("BGM replay");
                BGMsource.Play();
            }
            return;
        }

        BGMsource.Stop();
        // Unlike the index overload, which stores the clip's name, this records the requested name
        // as the key for BgmLoop.
        playBgmName = name;
        BGMsource.clip = data;
        BGMsource.time = 0;
        BGMsource.Play();
		volumeBGM = 1.0f;
        BGMsource.loop = false;
    }

    public IEnumerator PlayBGMAsync(string name, bool restart = false)
    {
        // Does nothing when playBgmName already matches. Because the name is recorded before
        // loading starts, a second call for the same name during the load is also skipped.
        if (playBgmName != name)
        {
            playBgmName = name;
            IEnumerator coroutine = LoadBGMAsync(name);
            yield return StartCoroutine(coroutine);
            // The last value the loader yields is cast to int and used as the slot index for
            // PlayBGM.
            PlayBGM((int)coroutine.Current, restart);
        }
    }

    //=========================================================================
//	再生停止
    //=========================================================================
	public void StopBGM( float time = 0.01f )
    {
		// The returned tween is kept so CancelStopBGM can discard it. Its completion handler stops
		// the source and clears playBgmName, so UpdateBgmLoop no longer restarts the track.
		m_stopTween = Go.to( this, time, new GoTweenConfig()
		          .floatProp( "volumeBGM", 0.0f, false )
		          .onComplete( (AbstractGoTween) =>
		{
				BGMsource.Stop();
		        BGMsource.clip = null;
		        playBgmName = string.Empty;
		        m_stopTween = null;
		        Debug.Log("BGM stop");
		}) );
    }

    /// <summary>
    /// Acts only while a StopBGM fade is pending; volumeBGM goes back to 1 because the fade may
    /// already have lowered it.
    /// </summary>
    private void CancelStopBGM()
    {
        if (m_stopTween != null)
        {
            m_stopTween.destroy();
            m_stopTween = null;
            volumeBGM = 1.0f;
        }
    }

	public void PauseBGM()
	{
		// Toggles playback. A playing source is paused and flagged so UpdateBgmLoop leaves it
		// alone. Otherwise Play() is called, and the next Update clears the flag once isPlaying is
		// true.
		if( BGMsource.isPlaying ){
			BGMsource.Pause();
			m_pauseBGM = true;
		}
		else{
			BGMsource.Play();
		}
	}
    //=========================================================================
    // 再生位置関連
    //=========================================================================
    public int GetTimeSamplesBGM()
    {
        //BGMのおいている再生位置を取得
        return BGMsource.timeSamples;
    }

    //経過時間を直接指定して再生秒数が伸ばせればループ回避出来る
    public float GetTimeBGM()
    {
        //BGMのおいている再生位置を取得
        return BGMsource.time;
    }
    /// <summary>
    /// Moves the playback position; UpdateBgmLoop still rewinds once the position passes the loop
    /// end.
    /// </summary>
    public void SetTimeBGM(float time)
    {
        BGMsource.time = time;
    }

    //サンプリングレートを取得
    public int GetSamplesRate()
    {
        if (BGMsource.clip)
        {
            //BGMのサンプリングレートを取得
            return BGMsource.clip.frequency;
        }
        else
        {
            // Returns 0 when no clip is assigned.
            return 0;
        }
    }
    //ループは、鳴らし方を変えないと弾かれ続けてループしない
    public void SetLoopBGM(bool loop)
    {
        //鳴らし方を変えないと弾かれ続けてループしない
        BGMsource.loop = loop;
    }

    //プレイしているか
    public bool IsPlayBGM()
    {
        return BGMsource.isPlaying;
    }
    //ここのロジックを外のエリア処理に置かないと
    public bool IsEndBGM()
    {
        if (BGMsource.clip == null) return true;
        Debug.Log("IsEndBGM" + BGMsource.time + ", " + BGMsource.clip.length);
        // Returns true with no clip, when the time is at or past the clip length, or when the time
        // is exactly 0, which also matches a track sitting at its very start.
        return BGMsource.time >= BGMsource.clip.length || BGMsource.time == 0.0f;
    }

    public void FadeVolumeBGM(float volume, float time)
    {
        // Targets only the manager-level factor, which UpdateVolume multiplies by the stored
        // setting every frame. The next PlayBGM or CancelStopBGM resets it to 1.
        Go.to(this, time,
              new GoTweenConfig()
              .floatProp("volumeBGM", volume, false)
              );
    }

    //=========================================================================
    // SE 関連
    //=========================================================================
    //ロード
    public void LoadSE(string name, int level = -1)
    {
        SEListMng.Instance.Load(name, level);
    }
    public IEnumerator LoadSEAsync(string name, int level = -1)
    {
        // Passes null for the callback, so the clip is only loaded, not played.
        yield return StartCoroutine(SEListMng.Instance.LoadAsync(name, null, level));
    }
	/// <summary>
	/// 再生
	/// </summary>
	/// <param name="name">名前</param>
	/// <param name="isLoop">ループするか</param>
	/// <param name="delay">再生までのディレイ</param>
	/// <returns></returns>
    public bool PlaySE(string name, bool isLoop = false, float delay = 0f)
    {
        int i;
        //再生してないのがあったらそこでならす
        var IdleNumber = -1;//再生していない配列
        var longestSample = 0;//もっとも長い再生フレーム
        // The first idle source gets the clip, the loop flag, and either Play or PlayDelayed. Busy
        // sources are compared by timeSamples along the way, and the one furthest into its clip is
        // kept in IdleNumber as a fallback.
        for (i = 0; i < SEsources.Length; ++i)
        {
            if (!SEsources[i].isPlaying)
            {
                //ならしていないため、クリップを変える必要はない
                //Clipの変更は、指定がない場合をのぞいて、マスタデータで指定する
				// queueじゃなくて、次の処理でプレイするのに、ディレイしたいのは明示的に別メソッド
				if (0 < delay)
				{
					SEsources[i].clip = SEListMng.Instance.GetData(name);
					// The delay applies only when an idle source is found; the fallback path below
					// plays at once.
					SEsources[i].PlayDelayed(delay);
                    SEsources[i].loop = isLoop;
                    return true;
				}
                else
                {
                    SEsources[i].clip = SEListMng.Instance.GetData(name);
                    SEsources[i].Play();
                    SEsources[i].loop = isLoop;
                    return true;
                }
            }
            else if (longestSample < SEsources[i].timeSamples)
            {
                //もっとも長い再生フレームのSEも覚えておく
                longestSample = SEsources[i].timeSamples;
                // For example, busy sources at 100, 5000 and 300 samples leave IdleNumber at the
                // source with 5000.
                IdleNumber = i;
            }
        }

        //全部再生中だった場合は、もっとも長く再生しているものをとめて上書き再生する
        if (IdleNumber != -1)
        {
            SEsources[IdleNumber].Stop();
            SEsources[IdleNumber].clip = SEListMng.Instance.GetData(name);
            SEsources[IdleNumber].Play();
            return true;
        }

        // Reached only when every source is busy and none reports a timeSamples above 0.
        return false;
    }
    /// <summary>
    /// 非同期再生
    /// </summary>
    /// <param name="name"></param>
    /// <param name="isLoop"></param>
    /// <returns></returns>
    public IEnumerator PlaySEAsync(string name, bool isLoop = false)
    {
        yield return StartCoroutine(SEListMng.Instance.LoadAsync(name, (AudioClip audio)=>
        {
            // Loads with level 0, and the callback then plays the loaded clip by its own name
            // through PlaySE, which looks it up again with GetData.
            PlaySE(audio.name, isLoop);
        }, 0));
    }
	/// <summary>
	/// 再生を終了する
	/// </summary>
	/// <param name="name">名前</param>
	public void StopSE(string name)
    {
        for (int i = 0; i < SEsources.Length; ++i)
        {
            // Only playing sources are compared by clip name, so every playing copy of that clip
            // stops.
            if (SEsources[i].isPlaying && SEsources[i].clip.name == name)
            {
                SEsources[i].Stop();
            }
        }
    }	
	/// <summary>
	/// カスタムループ
	/// </summary>
	/// <param name="name"></param>
	/// <param name="interval"></param>
	/// <param name="count"></param>
	/// <param name="addSpeedRate"></param>
	/// <returns></returns>
    public IEnumerator PlaySECustomLoop( string name, float interval, int count, float addSpeedRate = 0f)
	{
		float time = 0f;
	    // Plays the effect count times; a count of 0 plays nothing.
	    for (float speedRate = 1f; count != 0; ) {
			if(time <= 0f){
				PlaySE(name);
		        speedRate += addSpeedRate;
		
		        // Adding to time, rather than assigning it, keeps any frame overshoot, so a late
		        // frame shortens the next wait. For example, interval 1 with addSpeedRate 0.5
		        // gives waits of 1.5, 2 and 2.5 seconds.
		        time += interval * speedRate;
				--count;
			}
			time -= Time.deltaTime;
			yield return null;
		}
		yield break;
	}
    /// <summary>
    /// 再生しているかどうか
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public bool IsPlaySEID( string name )
    {
        for (int index = 0; index < SEsources.Length; ++index)
        {
            // A source matches only if it has a clip of that name and is currently playing.
            if (SEsources[index].clip && SEsources[index].clip.name == name && SEsources[index].isPlaying)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// ボリュームのフェード
    /// </summary>
    /// <param name="volume"></param>
    /// <param name="time"></param>
    public void FadeVolumeSE( float volume, float time )
    {
        // Fades only the manager-level SE factor; UpdateVolume applies the result to all sixteen
        // sources.
        Go.to(this, time,
              new GoTweenConfig()
              .floatProp("volumeSE", volume, false)
              );
    }


    //=========================================================================
    // ボイス
    //=========================================================================
    //ロード
    public void LoadVoice(string name, int level = -1)
    {
        VoiceListMng.Instance.Load(name, level);
    }
    public IEnumerator LoadVoiceAsync(string name, int level = -1)
    {
        yield return StartCoroutine(VoiceListMng.Instance.LoadAsync(name, null, level));
    }
    public bool PlayVoice(string name, bool isLoop = false)
    {
        //再生してないのがあったらそこでならす
        var IdleNumber = -1;//再生していない配列
        var longestSample = 0;//もっとも長い再生フレーム
        // Picks a slot the same way PlaySE does, but without a delay option.
        for (int i = 0; i < VoiceSources.Length; ++i)
        {
            if (!VoiceSources[i].isPlaying)
            {
                //ならしていないため、クリップを変える必要はない
                //Clipの変更は、指定がない場合をのぞいて、マスタデータで指定する
                VoiceSources[i].clip = VoiceListMng.Instance.GetData(name);
                VoiceSources[i].Play();
                VoiceSources[i].loop = isLoop;
                return true;
            }
            else if (longestSample < VoiceSources[i].timeSamples)
            {
                //もっとも長い再生フレームのSEも覚えておく
                longestSample = VoiceSources[i].timeSamples;
                IdleNumber = i;
            }
        }

        //全部再生中だった場合は、もっとも長く再生しているものをとめて上書き再生する
        if (IdleNumber != -1)
        {
            VoiceSources[IdleNumber].Stop();
            VoiceSources[IdleNumber].clip = VoiceListMng.Instance.GetData(name);
            VoiceSources[IdleNumber].Play();
            return true;
        }

        return false;
    }
    /// <summary>
    /// 非同期再生
    /// </summary>
    /// <param name="name"></param>
    /// <param name="isLoop"></param>
    /// <returns></returns>
    public IEnumerator PlayVoiceAsync(string name, bool isLoop = false)
    {
        // Loads with level 0 and plays the clip by its name once LoadAsync invokes the callback.
        yield return StartCoroutine(VoiceListMng.Instance.LoadAsync(name, (AudioClip audio) =>
        {
            PlayVoice(audio.name, isLoop);
        }, 0));
    }

    public void StopVoice(string name)
    {
        for (int i = 0; i < VoiceSources.Length; ++i)
        {
            if (VoiceSources[i].isPlaying && VoiceSources[i].clip.name == name)
            {
                VoiceSources[i].Stop();
            }
        }
    }

    public void StopVoiceAll()
    {
        // Stops every voice source that is playing, whatever its clip.
        for (int i = 0; i < VoiceSources.Length; ++i)
        {
            if (VoiceSources[i].isPlaying)
            {
                VoiceSources[i].Stop();
            }
        }
    }

    public bool IsPlayVoiceID(string name)
    {
        for (int index = 0; index < VoiceSources.Length; ++index)
        {
            // Matches only a source with a clip of that name that is currently playing.
            if (VoiceSources[index].clip != null && VoiceSources[index].clip.name == name && VoiceSources[index].isPlaying)
            {
                return true;
            }
        }
        return false;
    }
    public void FadeVolumeVoice(float volume, float time)
    {
        // Fades only the manager-level voice factor, which UpdateVolume applies each frame.
        Go.to(this, time,
              new GoTweenConfig()
              .floatProp("volumeVoice", volume, false)
              );
    }
}
