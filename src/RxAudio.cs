/*
 * Plays audio clips loaded by URL through one shared AudioSource. RxHttpAudio holds a single clip
 * and its play rules, and once loaded hands the clip to the RxAudio component that RxApplication
 * exposes. Because that source is shared, its playing checks compare the source's current clip
 * with their own. RxAudio registers itself with RxApplication in Start and ignores Set, Play and
 * Stop while its on/off flag is off. Each frame it follows the camera and the application sound
 * setting.
 */
using UnityEngine;

public class RxHttpAudio
{
    public delegate void LoadingFinishedCB(bool pOk, string pUserDataStr, RxHttpAudio pAudio);

    public string mURLStr = string.Empty;
    public AudioClip mClip;
    private bool mOverride;
    private bool mPlayOnce;
    private int mPlayCounter;
    protected bool mLoadingError;
    /// <summary>
    /// Called after each load attempt with the success flag; set by the last two constructors.
    /// </summary>
    public LoadingFinishedCB mHLFCB;
    /// <summary>
    /// True while a request is outstanding, so Load does not start a second one.
    /// </summary>
    private bool mLoadingAudio;

    public RxHttpAudio(string pURLStr)
    {
        mURLStr = pURLStr;
        mOverride = false;
        mPlayOnce = false;
    }
    
    public RxHttpAudio(string pURLStr, bool pOverride, bool pPlayOnce)
    {
        mURLStr = pURLStr;
        mOverride = pOverride;
        mPlayOnce = pPlayOnce;
    }

    public RxHttpAudio(string pURLStr, bool pOverride, bool pPlayOnce, bool pPlayOnLoad)
    {
        mURLStr = pURLStr;
        mOverride = pOverride;
        mPlayOnce = pPlayOnce;
        // With pPlayOnLoad, a successful load plays the clip at once.
        if (pPlayOnLoad) mHLFCB = new LoadingFinishedCB(PlayOnLoad);
    }

    public RxHttpAudio(string pURLStr, bool pOverride, bool pPlayOnce, LoadingFinishedCB pLoadFinishedFunc)
    {
        mURLStr = pURLStr;
        mOverride = pOverride;
        mPlayOnce = pPlayOnce;
        mHLFCB = pLoadFinishedFunc;
    }
    
    private void PlayOnLoad(bool pOk, string pUserDataStr, RxHttpAudio pAudio)
    {
        if (pOk) Play();
    }

    public void HandleLoadCallBack(bool pOk, string pUserDataStr, AudioClip pClip)
    {
        mLoadingAudio = false;
        mLoadingError = !pOk;
        if (pOk)
        {
            mClip = pClip;
        }
        else
        {
            Debug.LogError("could not load [" + mURLStr + "]");
        }
        // The callback runs even on failure; PlayOnLoad then plays nothing.
        if (mHLFCB != null) mHLFCB(pOk, pUserDataStr, this);
    }

    public bool IsLoaded()
    {
        return mClip == null ? false : true;
    }

    /// <summary>
    /// True only when the shared source holds this clip and is playing; another clip playing does
    /// not count.
    /// </summary>
    public bool IsPlaying()
    {
        if (mClip == null)
            return false;
        if (RxApplication.RxAudio.mAudioSource.clip != mClip)
            return false;
        return RxApplication.RxAudio.IsPlaying();
    }

    public void Load()
    {
        Load(mURLStr, string.Empty);
    }
    public void Load(string pURLStr)
    {
        Load(pURLStr, string.Empty);
    }
    
    public void Load(string pURLStr, string pFeedbackStr)
    {
        // Mobile and tablet layouts return without loading, so the clip stays null there and Play
        // only calls Load again.
        switch (RxApplication.DeterminePlatformLayOut())
        {
            case TRxAppLayout.IPAD:
            case TRxAppLayout.IPHONE:
            case TRxAppLayout.IPHONE3:
            case TRxAppLayout.ANDROID_TABLET:
            case TRxAppLayout.ANDROID_MOBILE:
                return;
        }
        // Nothing is requested when the clip is already present or a request is outstanding;
        // HandleLoadCallBack clears mLoadingAudio.
        if (mClip == null && !mLoadingAudio)
        {
            mLoadingAudio = true;            
            RxHTTPRequester.LoadAudioRequest(RxApplication.RxAudio, pFeedbackStr, pURLStr, new RxHTTPRequester.HandleAudioCallBack(HandleLoadCallBack));
        }
    }

    /// <summary>
    /// Clears the play counter so a play-once clip can play again.
    /// </summary>
    public void Reset()
    {
        mPlayCounter = 0;
    }

    public void Stop()
    {
        if (mClip == null)
            return;
        if (RxApplication.RxAudio.mAudioSource.clip != mClip) // Play may have changed audio.
            return;
        if (RxApplication.RxAudio.IsPlaying())
        {
            RxApplication.RxAudio.Stop();
        }
    }
    /// <summary>
    /// Without a clip, Play starts loading and returns; the clip plays when the load ends only if
    /// mHLFCB plays it. The clip is assigned only if the source holds another clip or mOverride is
    /// set, and playback starts only while the source is idle. Example for play-once: the first
    /// idle call plays and sets the counter to 1, and later idle calls only raise it until Reset
    /// sets it to 0.
    /// </summary>
    public void Play()
    {
        if (mClip == null)
        {
            Load();
            return;
        }
        else
        {
            if (RxApplication.RxAudio.mAudioSource.clip != mClip || mOverride)
            {
                RxApplication.RxAudio.Set(mClip);
            }
            if (!RxApplication.RxAudio.IsPlaying())
            {
                if (!mPlayOnce)
                {
                    RxApplication.RxAudio.Play();
                }
                else if(mPlayCounter == 0)
                {
                    RxApplication.RxAudio.Play();
                }
                mPlayCounter++;
            }
        }
    }

    public override string ToString()
    {
        return mURLStr + ";" + (!IsLoaded() ? "not loaded" : "Loaded");
    }

}

public class RxAudio : MonoBehaviour
{
    public AudioSource mAudioSource;
	private RxCamera	mCamera;
	private int			mState;
	private bool		mOnOff = true;

	// Use this for initialization
	void Start ()
    {
        // An AudioSource is added if missing, and only an added source is set to ignore the
        // listener volume. Registering with RxApplication is how RxHttpAudio reaches this
        // component.
        mAudioSource = gameObject.GetComponent<AudioSource>();
        if (mAudioSource == null)
        {
            gameObject.AddComponent<AudioSource>();
            mAudioSource = GetComponent<AudioSource>();
            mAudioSource.ignoreListenerVolume = true;
        }
        RxApplication.SetAudio(this);
	}

	public bool OnOff
	{
		get { return mOnOff; }
		set { mOnOff = value; }
	}

	public bool IsPlaying()
	{
         if (mAudioSource == null)
             return false;
        return mAudioSource.isPlaying;
	}

	/// <summary>
	/// Set, Play and Stop do nothing while sound is off.
	/// </summary>
	public void Set(AudioClip pClip)
	{
		if (mOnOff)
        {
			mAudioSource.clip = pClip;
		}
	}
	
	public void Play()
	{
        if (mOnOff)
        {
			mAudioSource.Play();
		}
	}
	
	public void Stop()
	{
        if (mOnOff)
        {
			mAudioSource.Stop();
		}
	}

    public float Volume
    {
        get
        {
            if (mAudioSource != null)
                return mAudioSource.volume;
            return 0;
        }
        set
        {
            if (mAudioSource != null)
                mAudioSource.volume = value;
        }
    }

	// Update is called once per frame
	void Update ()
	{
		// State 0 waits for RxApplication.RxCamera; state 1 then keeps this object at the camera
		// position every frame.
		switch (mState)
		{
			case 0 :
				mCamera = RxApplication.RxCamera;
				if (mCamera != null)
				{
					mState++;
				}
				break;
			case 1 :
				gameObject.transform.position = mCamera.mPosition;
                // Stop runs before mOnOff takes the new value because Stop only acts while mOnOff
                // is true, so switching sound off still stops the clip that is playing.
                if (RxApplication.mSoundOnOff != mOnOff)
                {
                    if (IsPlaying())
                        Stop();
                    mOnOff = RxApplication.mSoundOnOff;
                }
                break;
		}
	}
}
