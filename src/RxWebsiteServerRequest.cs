/*
 * Runs a one-shot exchange over a TCP XML client. The constructor wires the client's connect,
 * disconnect and result events to private handlers, and Start connects to the static host and
 * port. A successful connect sends the stored message; a result closes the socket and passes the
 * reply to mCallBack, while a failed connect or a disconnect passes null.
 */
using System;
using UnityEngine;


public class RxWebsiteServerRequest
{
	/// <summary>
	/// Static and shared by every instance, so changes apply to each later Start.
	/// </summary>
	public static string mWebsiteServerUrlStr = "203.0.113.10";
	public static int	mWebsiteServerPort= 13022;
	
	public RxWebsiteServerRequest( object pData,  MessageDelegate pMHCB, string pMessageStr) 
	{
		mUserData 	= pData;
		mCallBack 	= pMHCB;
		mMessageStr = pMessageStr;
		
		mSocket = new RxTcpXmlClient( false,
		                             HandleConnectMessage,
		                             HandleDisconnectMessage,
		                             HandleResultMessage);
		
		mSocket.User = this;
	}
	
	/// <summary>
	/// Closes the socket if the instance is collected while still connected.
	/// </summary>
	~RxWebsiteServerRequest() 
	{
		if( mSocket != null)
		{
			mSocket.Close();
		}
	}
	
	public void Start()
	{
		mSocket.Connect( mWebsiteServerUrlStr, mWebsiteServerPort);	
	}
	
	private void HandleResultMessage( RxTcpXmlClient pSocket, string pMessageStr)
	{	
		Debug.Log("Rx website Server request response MID: " + pMessageStr);
		// The socket is closed before the callback, and an exception from the callback is logged
		// rather than rethrown.
		mSocket.Close();
		
		try
		{		
			if ( mCallBack != null)
			{
				mCallBack( pMessageStr);
			}
		}
		catch (Exception e)
		{		
			Debug.LogError( "Exception in user callback: " +e.ToString ()+ "\n" + e.StackTrace);
		}
	}
	
	private void HandleDisconnectMessage( RxTcpXmlClient pSocket)
	{
		Debug.Log("Disconnected from website server connection..");
		// The server closed before it replied: the user callback gets null, as for a failed
		// connection.
		if ( mCallBack != null)
		{
			mCallBack( null);
		}
	}
	
	private void HandleConnectMessage( RxTcpXmlClient pSocket, bool pSuccess)
	{	
		if (pSuccess == true) 
		{
			Debug.Log("connected website server connection..Sending("+mMessageStr+")");
			mSocket.Send( mMessageStr);
		} 
		else 
		{
			Debug.LogError( "Failed to connected to website server connection..");
			// The user callback gets null for a failed connection, so callers learn of it.
			mSocket.Close();
			if ( mCallBack != null)
			{
				mCallBack( null);
			}
		}
	}
	
	
	private RxTcpXmlClient	mSocket;
	public  object	 		mUserData;
	public  MessageDelegate mCallBack;
	public string			mMessageStr = string.Empty;
	
	public delegate void MessageDelegate( string pMessageStr);
}
