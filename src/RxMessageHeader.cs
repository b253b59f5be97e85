/*
 * Packs and unpacks a fixed header of four 32-bit integers, in the order marker, AppID, MessageID,
 * DataLen. The two-argument constructor sets the marker to _TLWValue and AppID to zero;
 * WriteToBuffer copies the fields to the start of a caller's buffer, and ReadFromBuffer fills them
 * back from any offset.
 */
using System.IO;


public class RxMessageHeader
{
    /// <summary>
    /// Four 4-byte ints make HeaderSize 16.
    /// </summary>
    public const int HeaderSize = 4 /*_TLW */+ 4 /* AppID */+ 4 /*MessageID*/+ 4/*DataLen*/;
    public const int _TLWValue = 1464620127;

    public int _TLW;
    public int AppID;
    public int MessageID;
    public int DataLen;


    public RxMessageHeader()
    {
    }

    public RxMessageHeader(int pId, int pDataLength)
    {
        _TLW = _TLWValue;
        AppID = 0;
        MessageID = pId;

        DataLen = pDataLength;
    }

	/// <summary>
	/// Returns false and writes nothing on a null or under-16-byte buffer; otherwise only bytes 0
	/// to 15 change.
	/// </summary>
	public bool WriteToBuffer(byte []aBuffer)
    {
        if (aBuffer == null)
            return false;

        if (aBuffer.Length < HeaderSize)
            return false;

        MemoryStream Stream = new MemoryStream(aBuffer, 0, aBuffer.Length);

        BinaryWriter Writer = new BinaryWriter(Stream);
        Writer.Write(_TLW);
        Writer.Write(AppID);
        Writer.Write(MessageID);
        Writer.Write(DataLen);
        return true;
    }
	

    /// <summary>
    /// Reads from index aOffset of aBuffer. Throws if the buffer is null or holds fewer than
    /// HeaderSize bytes from aOffset on.
    /// </summary>
    public bool ReadFromBuffer( byte[] aBuffer, int aOffset )
    {
        MemoryStream Stream = new MemoryStream( aBuffer, aOffset, aBuffer.Length - aOffset );

        BinaryReader Reader = new BinaryReader( Stream);
        _TLW    = Reader.ReadInt32();
        AppID   = Reader.ReadInt32();
        MessageID = Reader.ReadInt32();
        DataLen = Reader.ReadInt32();
        return true;
    }
}
