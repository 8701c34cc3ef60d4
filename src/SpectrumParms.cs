using System;

namespace WiMax
{
	//
	// The sweep the analyzer is asked for. Frequencies are kept in 0.05 MHz steps.
	//
	public class SpectrumParms
	{
		public short TriggerPower = -80;
		public ushort TriggerDelay = 0;
		public short RefLevel = -70;
		public byte Ranges = 1;
		public uint StartBin = 48000;
		public uint NumberOfBins = 2000;
		public bool Trigger = false;
		public ushort Stride = 1;
		public ushort Samples = 800;
		public ushort ResBW = 100;				// kHz
		public ushort Flags = 0;				// Bit 0: trigger on
		//
		// Lowest band start and highest band stop, once LoadRf has the analyzer's bands
		//
		uint BandLow = 0;
		uint BandHigh = uint.MaxValue;

		public void SetTriggerOn()
		{
			Trigger = true;
			Flags |= 1;
		}
		public void SetTriggerOff()
		{
			Trigger = false;
			Flags &= 0xfffe;
		}
		public void SetTriggerValue(short level)
		{
			TriggerPower = level;
		}
		public void SetTriggerDelay(ushort delay)
		{
			TriggerDelay = delay;
		}
		public void SetResBW(ushort resbw)
		{
			ResBW = resbw;
		}
		public void SetRefLvl(short reflvl)
		{
			RefLevel = reflvl;
		}
		public void SetCenterFrequency(double frequency)
		{
			double center = frequency / 0.05;
			SetSweep(center - NumberOfBins / 2.0, center + NumberOfBins / 2.0);
		}
		public void SetSpan(double frequency)
		{
			double center = StartBin + NumberOfBins / 2.0;
			double span = frequency / 0.05;
			SetSweep(center - span / 2, center + span / 2);
		}
		public void SetStart(double frequency)
		{
			SetSweep(frequency / 0.05, (double)StartBin + NumberOfBins);
		}
		public void SetStop(double frequency)
		{
			SetSweep(StartBin, frequency / 0.05);
		}
		//
		// Keeps the sweep inside the bands; a sweep with nothing left in it is not taken
		//
		void SetSweep(double start, double stop)
		{
			start = Math.Round(Math.Max(start, BandLow));
			stop = Math.Round(Math.Min(stop, BandHigh));
			if (stop > start)
			{
				StartBin = (uint)start;
				NumberOfBins = (uint)(stop - start);
			}
		}
		public void LoadRf(ref RF rf)
		{
			if (rf.CBands == 0)
				return;
			BandLow = uint.MaxValue;
			BandHigh = 0;
			for (int i = 0; i < rf.CBands; i++)
			{
				BandLow = Math.Min(BandLow, rf.CBand[i].Start);
				BandHigh = Math.Max(BandHigh, rf.CBand[i].Stop);
			}
		}
		//
		// Writes the fields in the order a spectrum packet's header echoes them, ResBW as the
		// code SpectrumData.GetResBW maps back (80000 / kHz), and returns the byte count
		//
		public int CreatePacket(ref byte[] b, int offset)
		{
			short i = (short)offset;
			b[i++] = Ranges;
			Toolbox.ToBytes(StartBin, ref b, i); i += 4;
			Toolbox.ToBytes(NumberOfBins, ref b, i); i += 4;
			Toolbox.ToBytes(Stride, ref b, i); i += 2;
			Toolbox.ToBytes((ushort)Math.Round(80000.0 / ResBW), ref b, i); i += 2;
			Toolbox.ToBytes(TriggerPower, ref b, i); i += 2;
			Toolbox.ToBytes(TriggerDelay, ref b, i); i += 2;
			Toolbox.ToBytes(RefLevel, ref b, i); i += 2;
			Toolbox.ToBytes(Flags, ref b, i); i += 2;
			Toolbox.ToBytes(Samples, ref b, i); i += 2;
			return i - offset;
		}
	}
}
