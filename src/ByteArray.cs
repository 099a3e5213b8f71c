using System.IO;

/// <summary>
/// Bytes build up in memory; GetAllBytes copies everything written so far.
/// </summary>
public class ByteArray
{
	private MemoryStream stream;
	private BinaryWriter writer;
	
	public ByteArray()
	{
		this.stream = new MemoryStream();
		this.writer = new BinaryWriter(this.stream);
	}

	public void writeByte(byte value)
	{
		this.writer.Write(value);	
	}

	public byte[] GetAllBytes ()
	{
		var bytes = new byte[this.stream.Length];


		// Rewinds before reading; reading everything leaves the position at the end again.
		this.stream.Position = 0;
		this.stream.Read(bytes, 0, bytes.Length);
		return bytes;
	}
}
