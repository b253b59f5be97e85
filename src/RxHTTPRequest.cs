/*
 * Queues texture and XML downloads for a Unity scene and releases them at a throttled rate.
 * RxHTTPRequest, a MonoBehaviour, registers itself as RxApplication.mHTTPRequest in Start and
 * calls Update on a texture manager and an XML manager from OnGUI. The texture manager caches
 * loaded textures by name. It merges callers asking for the same name into one RxTextureRequest
 * with a subscriber list, and starts at most one pending load per 10 ms tick. The load callback
 * caches the result, drops the request and notifies its subscribers, while the XML manager hands
 * its oldest request to RxHTTPRequester every 50 ms.
 */
using UnityEngine;

using System.Collections.Generic;
using System;

//To ensure that each texture exist once only.
public class RxTextureSlot
{
    /// <summary>
    /// The name is the cache key: GetTexture compares it with ordinal string equality and returns
    /// the first match.
    /// </summary>
    public string mNameStr = string.Empty;
    public Texture mTexture;

    public RxTextureSlot(string pNameStr, Texture pTexture)
    {
        mNameStr = pNameStr;
        mTexture = pTexture;
    }
}

public class RxTextureCBItem
{
    public object mUserData;
    /// <summary>
    /// Broadcast invokes this with the item's own mUserData, and skips the item when this is null.
    /// </summary>
    public RxTextureRequest.HandleTextureCallBack mHTCB;

    public RxTextureCBItem(object pUserData, RxTextureRequest.HandleTextureCallBack pHTCB)
    {
        mUserData = pUserData;
        mHTCB = pHTCB;
    }
}

//To subscribe a texture load.
public partial class RxTextureRequest
{
    //Subscriber will be notified on acquired
    public delegate void HandleTextureCallBack(bool pOk, string pNameStr, object pUserData, Texture2D pTexture);
    /// <summary>
    /// PopStack sets this before the load starts so GetPopRequest won't start the same request on a
    /// later tick. The request stays queued until the load callback removes it.
    /// </summary>
    public bool mInProgress = false; //On the way
    public string mNameStr = string.Empty; // Slot's name
    public string mUrlStr = string.Empty;
    /// <summary>
    /// Filled only through Add, because the constructor stores neither its user data nor its
    /// callback, which is why PushStack calls Add right after creating a request.
    /// </summary>
    public List<RxTextureCBItem> mSubscriptionList = new List<RxTextureCBItem>();
    public MonoBehaviour mCaller;
    public WWW mWWW;

    //One to Many, this item will notify be subscription after loaded.
    public RxTextureRequest(MonoBehaviour pCaller, string pNameStr, string pUrlStr, object pUserData, HandleTextureCallBack pHTCB)
    {
        mNameStr = pNameStr;
        mUrlStr = pUrlStr;
        mCaller = pCaller;
    }

    //To subscribe until load is done.
    public bool Add(object pUserData, HandleTextureCallBack pHTCB)
    {
        // When AlreadyIn reports the pair as present, nothing is added and false is returned.
        if (AlreadyIn(pUserData, pHTCB) == false)
        {
            RxTextureCBItem lTextureCBItem = new RxTextureCBItem(pUserData, pHTCB);
            mSubscriptionList.Add(lTextureCBItem);

            return true;
        }
        return false;
    }

    // Load completion will broadcast.
    public void Broadcast(bool pOk, Texture2D pTexture)
    {
        foreach (RxTextureCBItem lTextureCBItem in mSubscriptionList)
        {
            // Subscribers added with a null callback, such as through the three-argument
            // PushStack, are skipped here.
            if (lTextureCBItem.mHTCB != null)
            {
                //not ok,also try to callback, let caller do somethin.
                lTextureCBItem.mHTCB(pOk, mNameStr, lTextureCBItem.mUserData, pTexture);
            }
        }
    }
}

//To queue an XML request.
public class RxXMLRequest
{
    //Subscriber will be notified on acquired
    public string mUserDataStr = string.Empty;
    public string mUrlStr = string.Empty;
    public int mTimeOutSecs;
    public MonoBehaviour mCaller;
    public RxHTTPRequester.HandleMessageCallBack mHMCB;

    public RxXMLRequest(MonoBehaviour pCaller, string pUserDataStr, string pUrlStr, int pTimeOutSecs, RxHTTPRequester.HandleMessageCallBack pHMCB)
    {
        mUserDataStr = pUserDataStr;
        mUrlStr = pUrlStr;
        mCaller = pCaller;
        mHMCB = pHMCB;
        mTimeOutSecs = pTimeOutSecs;
    }
}

public class RxHTTPTextureManager
{
    public bool mRequestInProgress = false;
    List<RxTextureSlot> mTextureList = new List<RxTextureSlot>(); //Resource list
    /// <summary>
    /// Despite its name this list is served first-in first-out: GetPopRequest takes the earliest
    /// request not yet in progress, and a request is removed only in the load callback.
    /// </summary>
    List<RxTextureRequest> mStack = new List<RxTextureRequest>(); //Task stack

    System.DateTime mUpdateTimeStamp = System.DateTime.Now;
    /// <summary>
    /// The minimum gap between PopStack calls, so at most one load starts per 10 ms however often
    /// Update is called.
    /// </summary>
    int mTimeOutMilliSecs = 10;

    public RxHTTPTextureManager()
    {

    }

    //Per frame
    public void Update(System.DateTime pTimeStamp)
    {
        if (RxClock.GetElapsedTimeSpan(mUpdateTimeStamp).TotalMilliseconds > mTimeOutMilliSecs)
        {
            mTimeOutMilliSecs = 10;
            mUpdateTimeStamp = System.DateTime.Now;

            PopStack();
        }
    }

    /// <summary>
    /// Load callback; pUserData is the RxTextureRequest that started the load. The request is taken
    /// off the queue before its subscribers are notified, so one that asks for the name again
    /// queues a new request.
    /// </summary>
    public void AddTexture(bool pIsOk, string pNameStr, object pUserData, Texture2D pTexture)
    {
        //add into cache table.
        AddTexture(pNameStr, pTexture);

        if (pUserData != null)
        {
            // The cast expects the request that PopStack passed as user data; any other non-null
            // object throws InvalidCastException.
            RxTextureRequest lRequest = (RxTextureRequest)pUserData;
            //remove the task from the stack.
            mStack.Remove(lRequest);

            //draw texture now.
            lRequest.Broadcast(pIsOk, pTexture);
        }
    }

    //Add texture into cache table.
    public void AddTexture(string pNameStr, Texture2D pTexture)
    {
        // A null texture, as from a failed load, is not cached, so a later PushStack for that name
        // queues a fresh load.
        if (pTexture == null)
            return;
        // The first texture stored under a name wins, and later ones for the same name are
        // dropped.
        if (GetTexture(pNameStr) == null)
        {
            // Tags the texture with its cache key.
            pTexture.name = pNameStr;

            RxTextureSlot lRow = new RxTextureSlot(pNameStr, pTexture);
            mTextureList.Add(lRow);
        }
    }

    //Query texture from cache.
    public Texture GetTexture(string pNameStr) // Return texture if texture is existed and find out.
    {
        foreach (RxTextureSlot r in mTextureList)
        {
            if (r.mNameStr == pNameStr)
                return r.mTexture;
        }

        return null;
    }

    public RxTextureRequest FindOnStack(string pNameStr)
    {
        foreach (RxTextureRequest r in mStack)
        {
            if (r.mNameStr == pNameStr)
                return r;
        }
        return null;
    }


    //Pop one that is not start yet.
    public RxTextureRequest GetPopRequest()
    {
        // Example: a queue of [A in progress, B, C] returns B, and a queue whose requests are all
        // in progress returns null.
        foreach (RxTextureRequest r in mStack)
        {
            if (r.mInProgress == false)
                return r;
        }
        return null;
    }

    //Push ......
    public void PushStack(MonoBehaviour pCaller, string pNameStr, string pURLStr)
    {
        PushStack(pCaller, pNameStr, pURLStr, null, null);
    }

    //Push ......
    public void PushStack(MonoBehaviour pCaller, string pNameStr, string pURLStr, object pUserData, RxTextureRequest.HandleTextureCallBack pHTCB)
    {
        // The cast holds because the cache is filled only by AddTexture, which takes a Texture2D.
        Texture2D lTexture = (Texture2D)GetTexture(pNameStr);

        if (lTexture != null)
        {
            if (pHTCB != null)
            {
                // A cache hit answers at once and queues nothing.
                pHTCB(true, pNameStr, pUserData, lTexture);
            }
            return;
        }

        // Requests stay queued while loading, so a caller asking for a name already in flight
        // joins that load as a subscriber. Its URL is then ignored in favour of the first
        // caller's.
        RxTextureRequest lRequest = FindOnStack(pNameStr);
        if (lRequest == null)
        {
            lRequest = new RxTextureRequest(pCaller, pNameStr, pURLStr, pUserData, pHTCB);
            mStack.Add(lRequest);
        }
        lRequest.Add(pUserData, pHTCB);
    }

    //Start the first pending request
    public void PopStack()
    {
        if (mStack.Count > 0)
        {
            //At a time, Process one by one.
            RxTextureRequest lReq = GetPopRequest();
            if (lReq != null)
            {
                // Marked before loading so that later ticks skip this request while its load runs.
                lReq.mInProgress = true;

                Texture2D lTexture = (Texture2D)GetTexture(lReq.mNameStr);

                if (lTexture == null)
                {
                    // The request itself is passed as user data, which lets AddTexture find it,
                    // remove it from the queue and broadcast to its subscribers.
                    RxHTTPRequester.LoadTexture(lReq.mCaller, lReq.mNameStr, lReq.mUrlStr, lReq, AddTexture);
                }
                else
                {
                    // A texture cached after this request was queued is served without a download.
                    lReq.Broadcast(true, lTexture);
                }
            }
        }
    }
}

public class RxXmlRequestManager
{
    public bool mRequestInProgress = false;
    List<RxXMLRequest> mStack = new List<RxXMLRequest>(); //Task stack

    System.DateTime mUpdateTimeStamp = System.DateTime.Now;
    /// <summary>
    /// The XML queue drains one request per 50 ms tick.
    /// </summary>
    int mTimeOutMilliSecs = 50;

    public RxXmlRequestManager()
    {

    }

    //Per frame
    public void Update(System.DateTime pTimeStamp)
    {
        if (RxClock.GetElapsedTimeSpan(mUpdateTimeStamp).TotalMilliseconds > mTimeOutMilliSecs)
        {
            mTimeOutMilliSecs = 50;
            mUpdateTimeStamp = System.DateTime.Now;

            PopStack();
        }
    }

    //Push ......
    public void PushStack(MonoBehaviour pCaller, string pUserDataStr, string pURLStr, int pTimeOutSecs, RxHTTPRequester.HandleMessageCallBack pHMCB)
    {
        RxXMLRequest lReq = new RxXMLRequest(pCaller, pUserDataStr, pURLStr, pTimeOutSecs, pHMCB);
        // Requests are not merged: each push is dispatched separately, in push order.
        mStack.Add(lReq);
    }

    //Remove head
    public void PopStack()
    {
        if (mStack.Count > 0)
        {
            //At a time, Process one by one.
            RxXMLRequest lReq = mStack[0];
            RxHTTPRequester.HandleXmlRequest(lReq.mCaller, lReq.mUserDataStr, lReq.mUrlStr, lReq.mHMCB);

            // The head is removed right after being handed over, so each request is dispatched
            // once. For example, three pushes go out over three successive ticks, at least 150 ms
            // in all.
            mStack.RemoveAt(0);
        }
    }
}

public class RxHTTPRequestBuffer
{
    public RxHTTPRequester mRequester;
    public RxHTTPRequester.HandleMessageCallBack mHMCB;

    /// <summary>
    /// Pairs a new RxHTTPRequester with the callback meant for its responses.
    /// </summary>
    public RxHTTPRequestBuffer(RxHTTPRequester.HandleMessageCallBack pHMCB)
    {
        mRequester = new RxHTTPRequester();
        mHMCB = pHMCB;
    }
}

//
// HTTP request client
// pASSET://filename.tga
// pASSET://
// pASSFILE://path-to-file.tga
// pRESOURCE://dir-to-file.tga
//
public class RxHTTPRequest : MonoBehaviour
{
    public RxHTTPTextureManager mTextureManager = new RxHTTPTextureManager();
    public RxXmlRequestManager mXmlRequestManager = new RxXmlRequestManager();

    public RxHTTPRequest()
    {

    }

    public void Start()
    {
        // Other code reaches this component through RxApplication, and that reference is set only
        // once Start has run.
        RxApplication.mHTTPRequest = this;
    }

    /// <summary>
    /// Unity may call OnGUI several times per frame, once per GUI event, and the managers'
    /// millisecond throttles keep the dispatch rate independent of that.
    /// </summary>
    public void OnGUI()
    {
        mTextureManager.Update(System.DateTime.Now);
        mXmlRequestManager.Update(System.DateTime.Now);
    }

    public Texture GetTexture(string pNameStr)
    {
        if (mTextureManager == null)
            return null;

        return mTextureManager.GetTexture(pNameStr);
    }

    //pASSET://rxM_g_btn_create.tga
    //pASSET://rxM_g_btn_create
    //pRESOURCE://rxM_g_btn_create
    //pASSFILE://rxM_g_btn_create
    public void SetTexture(string pNameStr, string pUrlStr, object pUserData, RxTextureRequest.HandleTextureCallBack pHTCB)
    {
        Texture2D lTexture = (Texture2D)GetTexture(pNameStr);
        // With a cached texture but no callback, the call falls through to PushStack, which finds
        // the cache hit and returns without queuing.
        if (lTexture != null && pHTCB != null)
        {
            pHTCB(true, pNameStr, pUserData, lTexture);
        }
        else
        {
            mTextureManager.PushStack(this, pNameStr, pUrlStr, pUserData, pHTCB);
        }
    }

    public void StartRequest(string pURLStr, int pTimeOutSecs, RxHTTPRequester.HandleMessageCallBack pHMCB)
    {
        // Uses an empty user-data string for callers that don't tag their request.
        mXmlRequestManager.PushStack(this, string.Empty, pURLStr, pTimeOutSecs, pHMCB);
    }

    public void StartRequest(string pUserDataStr, string pURLStr, int pTimeOutSecs, RxHTTPRequester.HandleMessageCallBack pHMCB)
    {
        mXmlRequestManager.PushStack(this, pUserDataStr, pURLStr, pTimeOutSecs, pHMCB);
    }
}
