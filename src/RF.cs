using System;

namespace WiMax
{
	//
	// The analyzer's bands, from the band-data reply: band count (ushort), then per band
	// start and stop (uint, 0.05 MHz steps)
	//
	public class RF
	{
		public class Band
		{
			public uint Start;
			public uint Stop;
		}

		public ushort CBands = 0;
		public Band[] CBand = new Band[0];

		public void Load(byte[] data, uint length)
		{
			// Only the whole band entries present are read
			int count = Math.Min((int)BitConverter.ToUInt16(data, 0), ((int)length - 2) / 8);
			CBand = new Band[count];
			for (int i = 0; i < count; i++)
			{
				CBand[i] = new Band();
				CBand[i].Start = BitConverter.ToUInt32(data, 2 + 8 * i);
				CBand[i].Stop = BitConverter.ToUInt32(data, 6 + 8 * i);
			}
			CBands = (ushort)count;
		}
	}
}
