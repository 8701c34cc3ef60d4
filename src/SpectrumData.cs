/*
 * Holds one spectrum trace and the sweep settings it came with, parsed from a binary record by
 * Load. Load reads a 27-byte header, then up to Length 16-bit samples into rssi while tracking the
 * strongest sample and its frequency, and derives the values returned by Center and Span. It sets
 * RangeChanged when the start bin, bin count or stride differ from the previous record.
 */
using System;

namespace WiMax
{
	/// <summary>
	/// Summary description for SpectrumData.
	/// </summary>
	public class SpectrumData
	{
		public byte       RangeIndex = 0;
		public uint       StartBin = 48000, TotalBins = 1000;
		public ushort     Stride = 1, ResBW = 16000, TriggerDelay = 0;
		public short      TriggerPower = -80, RefLevel = -40;
		public ushort     Flags = 0;
		public uint       FirstBin = 48000;
		public ushort     Length = 200;
		public short[]    rssi = new short[SpectrumData.size];
		public RF		  Radio = new RF();
		public double     PeakFrequency = 2222;
		public int        PeakRSSI = -22;
		uint			  OldStartBin = 0, OldTotalBins = 0;
		ushort			  OldStride = 0;
		public bool		  RangeChanged = false;
		public bool		  TriggerData = false;
		public static int size = 20000;
		double			  CenterF = 0, SpanF = 0;
		public SpectrumData(SpectrumData sd)
		{
			// Shares the source's rssi array rather than copying it; every other field keeps its
			// default.
			rssi = sd.rssi;
		}
		public SpectrumData()
		{
			for(int i = 0; i < size; i++)
			{
				rssi[i] = -120;
			}
		}
		public void Load(byte[] data, uint length)
		{
			try
			{
				OldStartBin = StartBin;
				OldTotalBins = TotalBins;
				OldStride = Stride;
				int offset = 0;
				// Header fields are read at fixed offsets in the machine's byte order: RangeIndex
				// 0, StartBin 1, TotalBins 5, Stride 9, ResBW 11, TriggerPower 13, TriggerDelay
				// 15, RefLevel 17, Flags 19, FirstBin 21, Length 25. Samples start at 27.
				this.RangeIndex = (data[offset++]);
				this.StartBin = BitConverter.ToUInt32(data, offset); offset += sizeof(uint);
				this.TotalBins = BitConverter.ToUInt32(data, offset); offset += sizeof(uint);
				this.Stride = BitConverter.ToUInt16(data, offset); offset += sizeof(ushort);
				this.ResBW = BitConverter.ToUInt16(data, offset); offset += sizeof(ushort);
				this.TriggerPower = BitConverter.ToInt16(data, offset); offset += sizeof(short);
				this.TriggerDelay = BitConverter.ToUInt16(data, offset); offset += sizeof(ushort);
				this.RefLevel = BitConverter.ToInt16(data, offset); offset += sizeof(short);
				this.Flags = BitConverter.ToUInt16(data, offset); offset += sizeof(ushort);
				this.FirstBin = BitConverter.ToUInt32(data, offset); offset += sizeof(uint);
				this.Length = BitConverter.ToUInt16(data, offset); offset += sizeof(ushort);
				if((Flags & 3) != 0)
				{
					TriggerData = true;
				}
				else
				{
					TriggerData = false;
				}

				// A record that begins at the range start resets peak tracking. Later records with
				// another FirstBin keep adding to the same peak.
				if(FirstBin == StartBin)
				{
					PeakFrequency = 0;
					PeakRSSI = -150;
				}
				int available = Math.Max(0, (data.Length - offset) / sizeof(short));
				// The sample count is capped by the header, the buffer size and the whole samples
				// left: 427 bytes give (427-27)/2 = 200.
				this.Length = (ushort)Math.Min((int)Length, Math.Min(rssi.Length, available));
				for(uint i = 0; i < Length; i++)
				{
					this.rssi[i] = BitConverter.ToInt16(data, offset);
					// Raw samples are in sixteenths and are truncated toward zero: -1920 becomes
					// -120.
					rssi[i] /= 16;
					if(rssi[i] > PeakRSSI)
					{
						PeakRSSI = rssi[i];
						// Each bin is 0.05 frequency units: FirstBin 48000, i 0 gives 2400.
						PeakFrequency = (FirstBin + i) * 0.05;
					}
					offset += sizeof(short);
				}
				// The defaults StartBin 48000 and TotalBins 1000 give a center of 48500*0.05 =
				// 2425, and with stride 1 a span of 50.
				CenterF = (StartBin + TotalBins/2) * 0.05;
				SpanF = TotalBins*Stride*0.05;
				if(OldStartBin != StartBin)
				{
					RangeChanged = true;
				}
				else if(OldTotalBins != TotalBins)
				{
					RangeChanged = true;
				}
				else if(OldStride != Stride)
				{
					RangeChanged = true;
				}
				else
				{
					RangeChanged = false;
				}
			}
			catch
			{
			}
		}
		public double Center()
		{
			return CenterF;
		}
		public double Span()
		{
			return SpanF;
		}
		public int GetSize()
		{
			return SpectrumData.size;
		}
		public ushort GetResBW()
		{
			// Maps five ResBW codes to other values; any other code, including the default 16000,
			// gives 0.
			switch(ResBW)
			{
				case 80:
					return 1000;
				case 160:
					return 500;
				case 267:
					return 300;
				case 800:
					return 100;
				case 1600:
					return 50;
				default:
					return 0;
			}
		}
	}
}
