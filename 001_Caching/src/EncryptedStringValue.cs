// A string kept as bytes. It decodes nothing: it reads as the bytes' decimal digits joined.
public class EncryptedStringValue
{
	private readonly byte[] bytes;

	private EncryptedStringValue(byte[] bytes)
	{
		this.bytes = bytes;
	}

	public static explicit operator EncryptedStringValue(byte[] bytes)
	{
		return new EncryptedStringValue(bytes);
	}

	public static implicit operator string(EncryptedStringValue value)
	{
		return string.Concat(System.Array.ConvertAll(value.bytes, b => b.ToString()));
	}
}
