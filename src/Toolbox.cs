namespace WiMax
{
	//
	// Packs numbers into packet buffers, little endian (the order BitConverter reads)
	//
	static class Toolbox
	{
		public static void ToBytes(short value, ref byte[] b, short index)
		{
			ToBytes((ushort)value, ref b, index);
		}
		public static void ToBytes(ushort value, ref byte[] b, short index)
		{
			b[index] = (byte)value;
			b[index + 1] = (byte)(value >> 8);
		}
		public static void ToBytes(uint value, ref byte[] b, short index)
		{
			ToBytes((ushort)value, ref b, index);
			ToBytes((ushort)(value >> 16), ref b, (short)(index + 2));
		}
	}
}
