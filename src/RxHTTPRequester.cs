/*
 * Static helpers that download a URL with Unity's WWW inside a coroutine and pass the result
 * (texture, UTF-8 text, asset bundle, raw bytes or audio clip) to a caller-supplied delegate. Each
 * public starter needs a MonoBehaviour to run the matching underscore coroutine. The coroutine
 * yields until the download finishes, then calls the delegate with true and the payload when the
 * error is empty, or with false otherwise, and disposes the WWW in finally. The texture and
 * asset-bundle paths also store their request in static fields so their starters can return it.
 * Those fields are shared by every call, so they hold only the latest request of each kind.
 */
using System;
using System.Collections;
using System.Text;
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class RxHTTPRequester
{
	/// <summary>
	/// Holds the WWW of the most recently started texture load; each _LoadTexture overwrites it,
	/// and it refers to a disposed request once that load's callback has run.
	/// </summary>
	static private WWW mTextureRequest;
	static private WWW mAssetBundleRequest;
	
	/// <summary>
	/// Yielding the WWW resumes the coroutine only after the download ends; isDone plus an empty
	/// error then chooses success (texture, true) or failure (null texture, false, and a log line).
	/// The request is disposed in finally after the callback returns, so the callback is where the
	/// result must be used. A UnityException thrown while reading the result is logged, and the
	/// callback may not have run.
	/// </summary>
	[DebuggerHidden]
	static public IEnumerator _LoadTexture( string  pNameStr,string  pURLStr, object pUserData, HandleTextureCallBack pHTCB)
	{
		WWW		lRequest;
		Texture2D lTexture;
		
		lRequest = new WWW( pURLStr);
		// Stored before the first yield; StartCoroutine runs the coroutine up to that yield at
		// once, so LoadTexture returns this same request.
		mTextureRequest = lRequest;
		
		yield return lRequest;
		
		try
		{
			if (lRequest.isDone == true)
			{
			    if (string.IsNullOrEmpty(lRequest.error) == true)
				{
				    lTexture = lRequest.texture;
					
					if( pHTCB != null)
					{
						pHTCB( true,  pNameStr,  pUserData, lTexture);
					}
				}
				else
				{
					if( pHTCB != null)
					{
						pHTCB( false,  pNameStr,  pUserData, null);
					}
					
					Debug.Log("_LoadTexture.error:"+lRequest.error+", url:"+pURLStr);
				}
			}// done			
		}
		catch( UnityException pException)
		{
			Debug.Log( "_LoadTexture.exception:"+pException.Message);
		}
		finally
		{
		    lRequest.Dispose();
			lRequest = null;
		}
	}
	
	
	/// <summary>
	/// With a null thread no coroutine starts, and the request already held in mTextureRequest is
	/// returned unchanged.
	/// </summary>
	static public WWW LoadTexture( MonoBehaviour thread, string  pNameStr, string  pURLStr, object pUserData, HandleTextureCallBack pHTCB)
	{
		if( thread != null)
		{
		    thread.StartCoroutine( _LoadTexture( pNameStr, pURLStr, pUserData, pHTCB));
		}
		
		return mTextureRequest;
	}
	
	/// <summary>
	/// pNameStr and pUserData are passed back unchanged, so one handler can serve several loads;
	/// pTexture is null whenever pOk is false.
	/// </summary>
	public delegate void HandleTextureCallBack( bool pOk, string pNameStr, object pUserData, Texture2D pTexture);
	
	
	/// <summary>
	/// Same flow as _LoadTexture without a stored request: on success the whole body is decoded as
	/// UTF-8 and passed as the message; on failure the WWW error text takes its place, so
	/// pMessageStr's meaning depends on pOk.
	/// </summary>
	[DebuggerHidden]
	static public IEnumerator _HandleXmlRequest( string pUserDataStr, string pURLStr, HandleMessageCallBack pHMCB)
	{
		string	lHeadStr = string.Empty;
		WWW		lRequest;
		
		lRequest = new WWW( pURLStr);
		yield return lRequest;
		
		try
		{
			if (lRequest.isDone == true)
			{
			    if (string.IsNullOrEmpty(lRequest.error) == true)
				{
				    lHeadStr = Encoding.UTF8.GetString(lRequest.bytes, 0, lRequest.bytes.Length);
					
					if( pHMCB != null)
					{
						pHMCB( true, pUserDataStr, lHeadStr);
					}
				}
				else
				{
					if( pHMCB != null)
					{
						pHMCB( false,  pUserDataStr, lRequest.error);
					}
					
					Debug.Log("_HandleXmlRequest.error:"+lRequest.error);
				}
			}// done			
		}
		catch( UnityException pException)
		{
			Debug.Log( "_HandleXmlRequest.exception:"+pException.Message);
		}
		finally
		{
		    lRequest.Dispose();
			lRequest = null;
		}
	}
	
	/// <summary>
	/// Posts pForm; the log line reads pForm.headers before the request is built, so a null form
	/// throws here.
	/// </summary>
	[DebuggerHidden]
	static public IEnumerator _HandleXmlRequestSecured( string        pUserDataStr,
	                                      string        pURLStr,
	                                      WWWForm       pForm,
	                                      HandleMessageCallBack pHMCB)
	{
		string	lHeadStr = string.Empty;
		WWW		lRequest;
		
		Debug.LogWarning( "Sending: " + pURLStr + ", total: " + pForm.headers.Count);
		
		lRequest = new WWW( pURLStr, pForm);
		yield return lRequest;
		
		try
		{
			if (lRequest.isDone == true)
			{
			    if (string.IsNullOrEmpty(lRequest.error) == true)
				{
				    lHeadStr = Encoding.UTF8.GetString(lRequest.bytes, 0, lRequest.bytes.Length);
					
					if( pHMCB != null)
					{
						pHMCB( true, pUserDataStr, lHeadStr);
					}
				}
				else
				{
					if( pHMCB != null)
					{
						pHMCB( false,  pUserDataStr, lRequest.error);
					}
					
					Debug.Log("_HandleXmlRequestSecured.error:"+lRequest.error);
				}
			}// done			
		}
		catch( UnityException pException)
		{
			Debug.Log( "_HandleXmlRequestSecured.exception:"+pException.Message);
		}
		finally
		{
		    lRequest.Dispose();
			lRequest = null;
		}
	}
	
	/// <summary>
	/// Sends pData with pHeaders; pHeaders.Count is read for the log, so pHeaders must not be null.
	/// </summary>
	[DebuggerHidden]
	static public IEnumerator _HandleXmlRequestSecured( string        pUserDataStr,
	                                      string        pURLStr,
	                                      Hashtable     pHeaders,
	                                      byte[]        pData,
	                                      HandleMessageCallBack pHMCB)
	{
		string	lHeadStr = string.Empty;
		WWW		lRequest;
		
		Debug.LogWarning( "Sending: " + pURLStr + " , " + pHeaders.Count);
		
		lRequest = new WWW( pURLStr, pData, pHeaders);			
		yield return lRequest;
		
		try
		{
			if (lRequest.isDone == true)
			{
			    if (string.IsNullOrEmpty(lRequest.error) == true)
				{
				    lHeadStr = Encoding.UTF8.GetString(lRequest.bytes, 0, lRequest.bytes.Length);
					
					if( pHMCB != null)
					{
						pHMCB( true, pUserDataStr, lHeadStr);
					}
				}
				else
				{
					if( pHMCB != null)
					{
						pHMCB( false,  pUserDataStr, lRequest.error);
					}
					
					Debug.Log("_HandleXmlRequestSecured.error:"+lRequest.error);
				}
			}// done			
		}
		catch( UnityException pException)
		{
			Debug.Log( "_HandleXmlRequestSecured.exception:"+pException.Message);
		}
		finally
		{
		    lRequest.Dispose();
			lRequest = null;
		}
	}
	
	/// <summary>
	/// thread is used without a null check, unlike LoadTexture; nothing is returned, so results
	/// arrive only through pHMCB.
	/// </summary>
	static public void HandleXmlRequest( MonoBehaviour thread, string pUserDataStr, string  pURLStr, HandleMessageCallBack pHMCB)
	{
	    thread.StartCoroutine( _HandleXmlRequest( pUserDataStr, pURLStr, pHMCB));
	}
	
	public delegate void HandleMessageCallBack( bool pOk, string pUserDataStr, string pMessageStr);
				
	/// <summary>
	/// Returns the request the coroutine stored before its first yield, usable for polling until
	/// the callback has run and it is disposed.
	/// </summary>
	static public WWW LoadAssetBundleRequest( MonoBehaviour thread, string pUserDataStr, string  pURLStr, HandleAssetBundleCallBack pHABCB)
	{
	    thread.StartCoroutine( _HandleAssetBundleRequest( pUserDataStr, pURLStr, pHABCB));
		return mAssetBundleRequest;
	}
	
	
	/// <summary>
	/// On success both the loaded bundle and the raw bytes are passed; on failure the bundle is
	/// null, but whatever bytes the request holds are still passed.
	/// </summary>
	[DebuggerHidden]
	static public IEnumerator _HandleAssetBundleRequest( string pUserDataStr, string pURLStr, HandleAssetBundleCallBack pHABCB)
	{
		WWW		lRequest;
		
		lRequest = new WWW( pURLStr);
		// Shared with the secured variant, so the later-started request of either kind replaces
		// the earlier one in mAssetBundleRequest.
		mAssetBundleRequest = lRequest;
		
		yield return lRequest;
		
		try
		{
			if (lRequest.isDone == true)
			{
			    if (string.IsNullOrEmpty(lRequest.error) == true)
				{
					if( pHABCB != null)
					{
						pHABCB( true, pUserDataStr, lRequest.assetBundle, lRequest.bytes);
					}
				}
				else
				{
					if( pHABCB != null)
					{
						pHABCB( false, pUserDataStr, null, lRequest.bytes);
					}
					
					Debug.Log("_HandleAssetBundleRequest.error:"+lRequest.error);
				}
			}// done			
		}
		catch( UnityException pException)
		{
			Debug.Log( "_HandleAssetBundleRequest.exception:"+pException.Message);
		}
		finally
		{
		    lRequest.Dispose();
			lRequest = null;
		}
	}

	[DebuggerHiddenAttribute]
	static public IEnumerator _HandleAssetBundleRequestSecured( string        pUserDataStr,
	                                              string        pURLStr,
	                                              Hashtable     pHeaders,
	                                              byte[]        pData,
	                                              HandleAssetBundleCallBack pHABCB)
	{
		WWW		lRequest;
		
		Debug.LogWarning( "Sending: " + pURLStr + " , " + pHeaders.Count);
		
		lRequest = new WWW( pURLStr, pData, pHeaders);
		mAssetBundleRequest = lRequest;
		
		yield return lRequest;
		
		try
		{
			// Logs the isDone and error values that the branch below tests, together with
			// progress.
			Debug.Log("Progress:"+pUserDataStr
			          +","+lRequest.isDone
			          +":"+lRequest.progress
			          +":["+lRequest.error+"].");
			
			if (lRequest.isDone == true)
			{
			    if (string.IsNullOrEmpty(lRequest.error) == true)
				{
					if( pHABCB != null)
					{
						pHABCB( true, pUserDataStr, lRequest.assetBundle, lRequest.bytes);
					}
				}
				else
				{
					if( pHABCB != null)
					{
						pHABCB( false, pUserDataStr, null, lRequest.bytes);
					}
					
					Debug.Log("_HandleAssetBundleRequestSecured.error:"+lRequest.error);
				}
			}// done			
		}
		catch( UnityException pException)
		{
			Debug.Log( "_HandleAssetBundleRequestSecured.exception:"+pException.Message);
		}
		finally
		{
		    lRequest.Dispose();
			lRequest = null;
		}
	}
    
    static public WWW LoadAssetBundleRequestSecured( MonoBehaviour thread, 
					                                string        pUserDataStr,
		                                            string        pURLStr,
					                                Hashtable     pHeaders,
		                                            byte[]        pData,
		                                            HandleAssetBundleCallBack pHABCB)
	{
	    thread.StartCoroutine( _HandleAssetBundleRequestSecured( pUserDataStr, pURLStr, pHeaders, pData, pHABCB));
		return mAssetBundleRequest;
	}
	
    public delegate void HandleAssetBundleCallBack( bool pOk, string pUserDataStr, AssetBundle pBundle, byte[] pData);
	
	
	/// <summary>
	/// Receives a request its wrapper already created, so the download starts before this coroutine
	/// runs. On failure it passes an empty array and size 0 rather than null, so handlers can read
	/// pData.Length directly. The passed request is disposed here.
	/// </summary>
	[DebuggerHidden]
	static public IEnumerator _HandleBinaryRequest( WWW pRequest, string pUserDataStr, HandleBinaryCallBack pHBCB)
	{
		yield return pRequest;
		
		try
		{
			if (pRequest.isDone == true)
			{
			    if (string.IsNullOrEmpty(pRequest.error) == true)
				{
					if( pHBCB != null)
					{
						pHBCB( true, pUserDataStr, pRequest.bytes, pRequest.size);
					}
				}
				else
				{
					if( pHBCB != null)
					{
						pHBCB( false, pUserDataStr, new byte[0], 0);
					}
					
					Debug.Log("_HandleBinaryRequest.error:"+pRequest.error);
				}
			}// done			
		}
		catch( UnityException pException)
		{
			Debug.Log( "_HandleBinaryRequest.exception:"+pException.Message);
		}
		finally
		{
		    pRequest.Dispose();
			pRequest = null;
		}
	}
    
    public static void HandleBinaryRequest( MonoBehaviour thread, string pUserDataStr, string  pURLStr, HandleBinaryCallBack pHBCB)
	{
		WWW request = new WWW( pURLStr);
		thread.StartCoroutine( _HandleBinaryRequest( request, pUserDataStr, pHBCB));
	}
		
    /// <summary>
    /// Builds the same posting request as HandleBinaryRequestForm.
    /// </summary>
    public static void HandleBinaryRequest( MonoBehaviour thread, string pUserDataStr, string  pURLStr, WWWForm pPost, HandleBinaryCallBack pHBCB)
	{
		WWW request = new WWW( pURLStr, pPost);
		thread.StartCoroutine( _HandleBinaryRequest( request, pUserDataStr, pHBCB));
	}
	
    public static void HandleBinaryRequest( MonoBehaviour thread, string pUserDataStr, string pURLStr, Hashtable pHeaders, HandleBinaryCallBack pHBCB)
	{	
		Debug.Log("HandleBinaryRequest.headers");
		// No body is given; only pHeaders are added to the request.
		WWW request = new WWW(pURLStr, null, pHeaders);
		thread.StartCoroutine( _HandleBinaryRequest( request, pUserDataStr, pHBCB));
	}
	
	public static void HandleBinaryRequestForm( MonoBehaviour thread, string pUserDataStr, string pURLStr, WWWForm pForm, HandleBinaryCallBack pHBCB)
	{
		WWW request = new WWW(pURLStr, pForm);
		thread.StartCoroutine( _HandleBinaryRequest( request, pUserDataStr, pHBCB));
	}
	
	/// <summary>
	/// On success pSize is the request's size.
	/// </summary>
	public delegate void HandleBinaryCallBack( bool pOk, string pUserDataStr, byte[] pData, int pSize);
	
	// Sound
	[DebuggerHidden]
	static public IEnumerator _HandleAudioRequest( string pUserDataStr, string pURLStr, HandleAudioCallBack pHACB)
	{
		// Same flow as the other coroutines; the clip is read only when a handler exists, and a
		// failure passes null.
		WWW		lRequest;
		
		lRequest = new WWW( pURLStr);
		yield return lRequest;
		
		try
		{
			if (lRequest.isDone == true)
			{
			    if (string.IsNullOrEmpty(lRequest.error) == true)
				{
					AudioClip lClip;
					
					if( pHACB != null)
					{
						lClip = lRequest.audioClip;
						pHACB( true, pUserDataStr, lClip);
					}
				}
				else
				{
					if( pHACB != null)
					{
						pHACB( false, pUserDataStr, null);
					}
					
					Debug.Log("_HandleAudioRequest.error:"+lRequest.error);
				}
			}// done			
		}
		catch( UnityException pException)
		{
			Debug.Log( "_HandleAudioRequest.exception:"+pException.Message);
		}
		finally
		{
		    lRequest.Dispose();
			lRequest = null;
		}
	}
	
	public static void LoadAudioRequest( MonoBehaviour thread, string pUserDataStr, string  pURLStr, HandleAudioCallBack pHACB)
	{
	    thread.StartCoroutine( _HandleAudioRequest( pUserDataStr, pURLStr, pHACB));
	}
    
    public delegate void HandleAudioCallBack( bool pOk, string pUserDataStr, AudioClip pClip);
}
