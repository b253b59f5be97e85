using UnityEngine;
using System;
using System.Net.Sockets;
using System.Threading;
 

public class RxTcpXmlClient
{
    //---------------------------------------------
    //        Callback delegates
    //---------------------------------------------

    public delegate void ConnectDelegate     (RxTcpXmlClient aClient, bool aSuccess);
    public delegate void DisconnectDelegate  (RxTcpXmlClient aClient);
    public delegate void MessageCompleteCallback(int aID, byte[] aBuffer, int aOffset, int aLength);
    public delegate void StringMessageDelegate(RxTcpXmlClient aClient, string pDataStr);


    //---------------------------------------------
    //        Variables
    //---------------------------------------------
    public object User;

    private TcpClient mSocketClient;
    private NetworkStream mStream;

    private ManualResetEvent mStopListenEvent = new ManualResetEvent(false);

    private ManualResetEvent mConnectDone;
    private ManualResetEvent mReceiveDone;
    private ManualResetEvent mReadingDone;

    private ConnectDelegate mOnConnect;
    private DisconnectDelegate mOnDisconnect;
    private StringMessageDelegate mOnStringMessage;

    private bool mConnected = false;
    private bool mReceiving;

    private Thread mListenThread;
    private Thread mCloseThread;
    private object RealCloseLocker = new object();
    private object CloseLocker = new object();


    //----------------------------------------
    //        Constructor
    //----------------------------------------
    public RxTcpXmlClient(
                                   bool pQueueAllowed,
                                   ConnectDelegate pConnectDelegate,
                                   DisconnectDelegate pDisconnectDelegate,
                                   StringMessageDelegate pMessageDelegate) {

        mOnConnect = pConnectDelegate;
        mOnDisconnect = pDisconnectDelegate;
        mOnStringMessage = pMessageDelegate;

        mSocketClient = new TcpClient(AddressFamily.InterNetwork);

        mConnectDone = new ManualResetEvent(false);
        mReceiveDone = new ManualResetEvent(false);
        mReadingDone = new ManualResetEvent(false);

    }//Constructor

    

    //----------------------------------------
    //        Methods
    //----------------------------------------

    public bool IsConnected() {
        return mConnected;
    }

    //----------------------------------------
    //        Connect
    //----------------------------------------
    public bool Connect(string aAddress, int aPort) {
        if (mSocketClient == null) {
            NotifyConnect(false);
            return false;
        }

        Debug.Log("Connecting: " + aAddress + ":" + aPort);
        // A close still under way ends first, so it shuts down the old client and not the new
        // one. On the listen thread itself it can't end before this call returns.
        if (mCloseThread != null && Thread.CurrentThread != mListenThread) mCloseThread.Join();
        mConnectDone.Reset();

        // A fresh TcpClient is made for each attempt, because a closed TcpClient cannot be
        // reconnected. The null check above can therefore only fail if the field was cleared
        // elsewhere.
        mSocketClient = new TcpClient(AddressFamily.InterNetwork);

        try {

            mSocketClient.Connect(aAddress, aPort);
        }
        catch (Exception e) {
            Debug.Log("Error Connecting." + e);
            NotifyConnect(false);
            return false;
        }
        try {
            mStream = mSocketClient.GetStream();
            // Bytes kept from an earlier connection are no part of this one.
            mTotalCountRead = 0;
            // mConnected must be true before StartListen, since the listen loop exits at once
            // while it is false.
            mConnected = true;
        }
        catch (Exception ex) {
            Debug.Log("Error getting network stream." + ex);
            mConnected = false;
            NotifyConnect(false);
            return false;
        }

        StartListen();
        mConnectDone.Set();

        // The connect callback runs on the calling thread after the listener has already started,
        // so messages may arrive before it returns.
        NotifyConnect(true);
        return true;
    }

	public bool StartListen()
    {
      try
      {
        mStopListenEvent.Reset();

        mListenThread = new Thread(Listen);
        mListenThread.Start();
      }
      catch (Exception ex)
      {
        Debug.Log(ex.ToString());
        return false;
      }

	 return true;
    }

    public void StopListen()
    {
        if (mListenThread != null)
        {
            // Joining from the listen thread would wait on itself forever, so the join is skipped
            // there.
            if (Thread.CurrentThread != mListenThread)
            {
                mListenThread.Join();
            }
            mListenThread = null;
        }
    }

    //----------------------------------------
    //        Listen
    //----------------------------------------
    public void Listen() {

        mReceiveDone.Reset();
        try
        {
            mReceiving = false;
            // Polls once per millisecond. The loop ends when mConnected is cleared, the stop event
            // is set, a receive reports failure or the peer closes the connection. mReceiveDone is
            // set on every exit path so WaitToCloseThread can proceed.
            while (mConnected)
            {
                if (mStopListenEvent.WaitOne(0, false)) {
                    break;
                }

                Thread.Sleep(1);
                // A socket that is readable with no data left has been closed by the peer.
                if (mSocketClient.Client.Poll(0, SelectMode.SelectRead) && !mStream.DataAvailable)
                {
                    Close();
                    NotifyDisconnect();
                    break;
                }
                if (mStream.CanRead && mStream.DataAvailable && !mReceiving) 
                {
                    mReceiving = true;
                    if (!DoReceiveSimple())
                    {
                        mReceiving = false;
                        break;
                    }
                    mReceiving = false;
                }
            }


        }
        catch (Exception ex) {
        Debug.Log("Listening, exception happened:"   + ex.ToString());
        }
        mReceiveDone.Set(); 
    }
        
    //----------------------------------------
    //        RealClose
    //----------------------------------------
    void RealClose()
    {
        if (mSocketClient == null){
            return;
        }

        lock (RealCloseLocker)
        {
            // The listener is stopped before the socket is shut down. Each shutdown step has its
            // own try so a failed Shutdown still lets Close run.
            StopListen();
            if (mSocketClient != null)
            {
                try
                {
                    mSocketClient.Client.Shutdown(SocketShutdown.Both);
                }
                catch (Exception ex)
                {
                    Debug.Log("Realclose exception " + ex.ToString());
                }
                try
                {
                    mSocketClient.Close();
                }
                catch(Exception ex)
                {
                    Debug.Log("Realclose exception2 " + ex.ToString());
                }
            }
            if (mStream != null)
            {
                mStream.Close();
            }
        }
    }

    //----------------------------------------
    //        WaitToCloseThread
    //----------------------------------------
    public void WaitToCloseThread()
    {
        // Busy-waits in 1 ms steps until Listen has set mReceiveDone. Only then are the socket and
        // stream torn down, so the listener never reads from a closed stream.
        while (!mReceiveDone.WaitOne(0, false))
        {
            Thread.Sleep(1);
        }
        RealClose();
    }

    //----------------------------------------
    //        Close
    //----------------------------------------
    public void Close()
    {
        // The lock and the mConnected check make repeated Close calls start only one closing
        // thread. The stop event is set before mConnected is cleared so the listen loop sees
        // either signal.
        lock (CloseLocker)
        {
            if (!mConnected) return;

            this.mStopListenEvent.Set();
            mConnected = false;

            // Shutdown runs on a separate thread that waits for the listener to finish first.
            // Close therefore returns at once, even when called from the listen thread itself.
            mCloseThread = new Thread(WaitToCloseThread);
            mCloseThread.Start();
        }
    }//Close

    //----------------------------------------
    //        CloseAndNotify
    //----------------------------------------
    private void CloseAndNotify(MessageCompleteCallback aMCCB)
    {
        this.Close();
        NotifyClose(aMCCB);
    }
    //----------------------------------------
    //        NotifyClose
    //----------------------------------------
    private void NotifyClose(MessageCompleteCallback aMCCB)
    {
        // This callback convention marks a close with a null buffer and zero offset and length.
        aMCCB(0, null, 0, 0);
    }

    //----------------------------------------
    //        NotifyConnect
    //----------------------------------------
    private void NotifyConnect(bool aSuccess) {
        try {
            mOnConnect(this, aSuccess);
        }
        catch (Exception ex)  {
            Debug.Log("RxTcpXmlClient.NotifyConnect: Error in user callback." + ex);
        }
    }

    //----------------------------------------
    //        NotifyDisconnect
    //----------------------------------------
    private void NotifyDisconnect() {
        try {
            // mConnected is cleared before the user callback runs, so it is false even if that
            // callback throws.
            mConnected = false;
            mOnDisconnect(this);
        }
        catch (Exception ex) {
            Debug.Log("RxTcpXmlClient.NotifyDisconnect: Error in user callback." + ex);
        }
    }

    //----------------------------------------
    //        MessageReceived
    //----------------------------------------
    public void MessageReceivedCallback(byte[] aBuffer, int aOffset, int aLength) {
        // Messages arriving after Close are dropped. A null buffer is treated as a disconnect
        // signal.
        if (!mConnected) return;

        if (aBuffer == null) {
            NotifyDisconnect();
            return;
        }

        try{
            if (mOnStringMessage != null) {
                // Decodes the given range: one message without its terminating zero byte.
                string str = RxConversion.ASCIIBufferToString(aBuffer, aOffset, aLength);
                mOnStringMessage(this, str);
            }
        }
        catch (Exception ex) {
            Debug.Log("RxTcpXmlClient.MessageReceivedCallback: Error in user callback." + ex);
        }

    }//MessageReceivedCallback


    /// <summary>
    /// Shared across all instances and incremented from listener threads without synchronization.
    /// </summary>
    static int mMsgCount;

    /// <summary>
    /// The bytes read and not yet delivered: the start of a message whose zero has not come yet,
    /// and the messages after the one delivered. They are kept from one call to the next.
    /// </summary>
    private byte[] mBuffer = new byte[16384];
    private int mTotalCountRead = 0;

    /// <summary>
    /// Returns the absolute index of the first zero byte within [aOffset, aOffset + aLength), or -1
    /// if there is none. A zero length always yields -1.
    /// </summary>
    private int FindZeroString(byte[] aBuffer, int aOffset, int aLength) {
        for (int i = aOffset; i < (aOffset + aLength); i++)
        {
            if (aBuffer[i] == 0) return i;
        }

        return -1;
    }

    /// <summary>
    /// Reads from the stream into mBuffer, after the bytes kept there, until it holds a zero byte
    /// or pTimeOutSeconds pass. The first message, up to that zero, goes to
    /// MessageReceivedCallback; the bytes after it are kept for the next call, as are those of a
    /// message whose zero has not come when the time runs out.
    /// </summary>
    private bool ReceiveMessage(int pTimeOutSeconds)  { 

        if (mStream == null) return false;
        if (!mConnected) return false;

        int lCountRead = 0;
        // The kept bytes may already hold a whole message.
        int lZeroStringIndex = FindZeroString(mBuffer, 0, mTotalCountRead);

        if (mStream.CanRead)
        {
            DateTime lStartTime = DateTime.Now;
            TimeSpan lElapsed = RxClock.GetElapsedTimeSpan(lStartTime);

            while (true)
            {
                if (lZeroStringIndex < 0 && mStream.DataAvailable)
                {
                    // The buffer doubles when it is full, so a longer message is kept whole.
                    if (mTotalCountRead == mBuffer.Length) Array.Resize(ref mBuffer, mBuffer.Length * 2);
                    try
                    {
                        lCountRead = mStream.Read(mBuffer, mTotalCountRead, mBuffer.Length - mTotalCountRead);
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError("Error reading header of buffer : " + lCountRead + ", data Available:" + mStream.DataAvailable + ": exception: " + ex);
                        return false;
                    }

                    // Only the newly read span is searched. For example, after 100 bytes already
                    // held and 20 more read, indices 100 to 119 are checked.
                    lZeroStringIndex = FindZeroString(mBuffer, mTotalCountRead, lCountRead);
                    mTotalCountRead = mTotalCountRead + lCountRead;
                }
                // Only the message up to the zero byte is delivered; the bytes after it move to
                // the buffer's start.
                if ((lCountRead >= 0) && (lZeroStringIndex >= 0))
                { 
                    mMsgCount++;
                    MessageReceivedCallback(mBuffer, 0, lZeroStringIndex);
                    mTotalCountRead = mTotalCountRead - lZeroStringIndex - 1;
                    Array.Copy(mBuffer, lZeroStringIndex + 1, mBuffer, 0, mTotalCountRead);
                    return true;
                }
                // The timeout is checked on every pass, even when no data arrived. The loop spins
                // without sleeping until data comes, the time runs out or the connection drops.
                lElapsed = RxClock.GetElapsedTimeSpan(lStartTime);
                if (lElapsed.TotalSeconds >= pTimeOutSeconds) break;
                if (!mConnected) break;
            }//while msg not complete
        }

        return false;
    }//ReceiveMessage



    //----------------------------------------
    //        DoReceiveSimple
    //----------------------------------------
    private bool DoReceiveSimple() {

        if (mStream == null) return false;
        if (!mConnected) return false;
        mReadingDone.Reset();

        if (mStream.CanRead)
        {
            // A 5-second ReceiveMessage is repeated while more data is waiting or kept. Its false
            // result is ignored, as the bytes of a message not yet whole stay kept, so this method
            // returns true unless the stream is missing or the client is disconnected on entry.
            while (true)
            {
            ReceiveMessage(5);
            if (!mConnected) break;
            if (!mStream.DataAvailable && FindZeroString(mBuffer, 0, mTotalCountRead) < 0) break;
            }
        }
        mReadingDone.Set();
        return true;
    }//DoReceiveSimple


    //----------------------------------------
    //        Send
    //----------------------------------------
    public void Send(string pString)
    {
        Send(RxConversion.StringToASCIIBuffer(pString));

    }

    //----------------------------------------
    //        Send
    //----------------------------------------
    public void Send(byte[] aBuffer) {
        // A null buffer throws here before any stream check.
        Send(aBuffer, 0, aBuffer.Length);
    }//Send

    //----------------------------------------
    //        Send
    //----------------------------------------
    public void Send(byte[] aBuffer, int aOffset, int aLength) {

        // With no stream, before any connect, the data is silently dropped. Write failures are
        // logged, not rethrown, so callers never learn of a failed send.
        if  (mStream != null) {
            if (mStream.CanWrite) {
                try {
                    mStream.Write(aBuffer, aOffset, aLength);
                }
                catch (Exception ex) {
                    Debug.Log("Send exception: " + ex);
                }
            }
            else
            {
                Debug.LogError("RxTcpXmlClient ERROR, mStream.CanWrite =is false");
            }

        }
    }//Send
}//RxTcpXmlClient

public class RxConvert
{
    public RxConvert()
    {
    }

    /// <summary>
    /// These parse with the current culture and throw on null or malformed text. int.Parse also
    /// throws on values outside the int range.
    /// </summary>
    public static int ToInt32(string pStr)
    {
        return int.Parse(pStr);
    }

    public static double ToDouble(string pStr)
    {
        return double.Parse(pStr);
    }

    public static float ToFloat(string pStr)
    {
        return float.Parse(pStr);
    }
	
	public static float ToSingle(string pStr)
    {
        return float.Parse(pStr);
    }
	
    public static string ReplaceEscapeCodes(string pStr)
    {
        // string.Format with no arguments returns the text unchanged except that doubled braces
        // collapse. A lone brace throws FormatException.
        return string.Format(pStr);
    }
}
