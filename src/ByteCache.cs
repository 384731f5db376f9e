/// <summary>
/// Exposes one static byte array shared across the assembly; it starts null.
/// </summary>
internal sealed class ByteCache
{
	internal static byte[] Payload;
}
