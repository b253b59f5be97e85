/*
 * Tests the website request class and the framed TCP client against a TcpListener on a loopback
 * port. Replies arrive on other threads, so they are gathered in BlockingCollections and taken
 * with 5-second timeouts. The replies written here end each message with a zero byte.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

/// The socket requests to the website server, and the client that frames their messages.
public class NetworkTests
{
	static TcpListener Listen()
	{
		// Port 0 lets the OS pick a free port, which is then read back from LocalEndpoint.
		TcpListener lServer = new TcpListener(IPAddress.Loopback, 0);
		lServer.Start();
		return lServer;
	}

	static void Write(NetworkStream pStream, string pText)
	{
		byte[] lBytes = Encoding.ASCII.GetBytes(pText);
		pStream.Write(lBytes, 0, lBytes.Length);
	}

	[Fact]
	public void AWebsiteRequestSendsItsMessageAndHandsOnTheWholeReplyOrNullWhenNoneComes()
	{
		TcpListener lServer = Listen();
		RxWebsiteServerRequest.mWebsiteServerUrlStr = "127.0.0.1";
		RxWebsiteServerRequest.mWebsiteServerPort = ((IPEndPoint)lServer.LocalEndpoint).Port;
		BlockingCollection<string> lReplies = new BlockingCollection<string>();
		// A null reply is recorded as "(none)" so that the failure cases below can be checked as
		// text.
		new RxWebsiteServerRequest(null, pReply => lReplies.Add(pReply ?? "(none)"), "MID=7").Start();
		using (TcpClient lPeer = lServer.AcceptTcpClient())
		{
			byte[] lMessage = new byte[5];
			// Read may return fewer bytes than asked, so it loops until all 5 bytes have come.
			for (int lRead = 0; lRead < 5; ) { lRead += lPeer.GetStream().Read(lMessage, lRead, 5 - lRead); }
			Assert.Equal("MID=7", Encoding.ASCII.GetString(lMessage));
			// Longer than the client's first buffer, and followed by the start of another message.
			string lLong = new string('x', 20000);
			Write(lPeer.GetStream(), lLong + "\0next");
			Assert.True(lReplies.TryTake(out string lReply, 5000));
			// The reply is exactly the 20000 x's: the zero byte ends it, and "next" is not
			// included.
			Assert.Equal(lLong, lReply);
		}
		// The server closes without a reply, then it can't be reached.
		new RxWebsiteServerRequest(null, pReply => lReplies.Add(pReply ?? "(none)"), "MID=7").Start();
		// Accepting and closing at once gives a connection with no data, and the request reports
		// null.
		lServer.AcceptTcpClient().Close();
		Assert.True(lReplies.TryTake(out string lDropped, 5000));
		Assert.Equal("(none)", lDropped);
		lServer.Stop();
		// With the listener stopped the connection fails, and null is reported again.
		new RxWebsiteServerRequest(null, pReply => lReplies.Add(pReply ?? "(none)"), "MID=7").Start();
		Assert.True(lReplies.TryTake(out string lFailed, 5000));
		Assert.Equal("(none)", lFailed);
	}

	[Fact]
	public void AMessageIsReadWholeFromWhereItStartsAndAPeersCloseIsSeen()
	{
		// A header four bytes into a receive buffer.
		byte[] lBuffer = new byte[4 + RxMessageHeader.HeaderSize];
		byte[] lHeader = new byte[RxMessageHeader.HeaderSize];
		// Message id 12 with 300 data bytes, read back from offset 4, gives the same fields and
		// the _TLW marker.
		new RxMessageHeader(12, 300).WriteToBuffer(lHeader);
		lHeader.CopyTo(lBuffer, 4);
		RxMessageHeader lRead = new RxMessageHeader();
		lRead.ReadFromBuffer(lBuffer, 4);
		Assert.Equal(RxMessageHeader._TLWValue, lRead._TLW);
		Assert.Equal(12, lRead.MessageID);
		Assert.Equal(300, lRead.DataLen);

		TcpListener lServer = Listen();
		BlockingCollection<string> lEvents = new BlockingCollection<string>();
		RxTcpXmlClient lClient = new RxTcpXmlClient(false, (pClient, pOk) => { }, pClient => lEvents.Add("(closed)"), (pClient, pMessage) => lEvents.Add(pMessage));
		Assert.True(lClient.Connect("127.0.0.1", ((IPEndPoint)lServer.LocalEndpoint).Port));
		using (TcpClient lPeer = lServer.AcceptTcpClient())
		{
			// The message's end comes after the client's five seconds of waiting for it.
			Write(lPeer.GetStream(), "tw");
			Thread.Sleep(6000);
			Write(lPeer.GetStream(), "o\0");
			Assert.True(lEvents.TryTake(out string lMessage, 5000));
			// The two writes, split across the wait, arrive as the single message "two".
			Assert.Equal("two", lMessage);
		}
		// Disposing the peer closes its end. The client reports the close and no longer counts as
		// connected.
		Assert.True(lEvents.TryTake(out string lClosed, 5000));
		Assert.Equal("(closed)", lClosed);
		Assert.False(lClient.IsConnected());
		lServer.Stop();
	}
}
