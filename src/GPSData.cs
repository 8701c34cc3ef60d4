/*
 * Decodes one position report into public fields, either from a fixed-layout binary record (Load)
 * or from a comma-separated ASCII sentence (LoadNew). Load walks a byte offset through the record.
 * It converts raw fixed-point values to degrees, altitude and lock flags, and calls UpdateDate
 * then UpdateTime to turn the week number and millisecond count into a date and time of day.
 * LoadNew fills the time, position, lock and altitude fields from text and sets NewGPS. Both
 * swallow any exception, so fields read before a failure keep their new values.
 */
using System;
using System.Globalization;
using System.Text;

namespace WiMax
{
	public class GPSData
	{
		public byte LatitudeSign;
		public uint Latitude;
		public double LatDegrees;
		public int Longitude;
		public double LonDegrees;
		public byte AltitudeDirection;
		public uint AltitudeRaw;
		public byte SemiMajorUncertaintyValue;
		public byte SemiMinorUncertaintyValue;
		public byte MajorAxisOrientation;
		public byte AltitudeUncertaintyValue;
		public byte Confidence;
		public uint SpeedRaw;
		public uint Bearing;
		public ushort Week;
		public uint Milliseconds;
		public ushort Microseconds;
		public ushort Nanoseconds;

		public byte VisSats;
		public byte TrkSats;
		public ushort Dop;
		public ushort Status;
		public bool Lock2D;
		public bool Lock3D;
		public byte Hour;
		public byte Minute;
		public byte Second;
		public int Month;
		public int Day;
		public int Year;
		DateTime RefDate;
		public double Altitude;
		public double Speed;

		public bool NewGPS;
		public double WeekSeconds;
		public double SubWeekSeconds;

		public GPSData(GPSData sd)
		{
			RefDate = new DateTime(1999,8,22,0,0,0);
		}

		public GPSData()
		{
		}

		public void Load(byte[] data, uint length)
		{
			try
			{
				// The first 4 bytes are skipped. Status sits at offsets 47 and 48, so a shorter
				// array throws into the empty catch, and the fields read so far remain set.
				int pos=4;
		
			LatitudeSign = data[pos];
			pos+=1;

			Latitude = FlipUInt32(data, pos);
			pos+=4;

			// Latitude is an unsigned magnitude where 2^31 means 90 degrees, so 2^30 gives 45. Its
			// sign stays in LatitudeSign and is not applied to LatDegrees.
			LatDegrees = Latitude*(90/Math.Pow(2,31));

			Longitude = FlipInt32(data, pos);
			pos+=4;

			// Longitude is signed, with 2^31 meaning 180 degrees, so -2^30 gives -90.
			LonDegrees = Longitude/Math.Pow(2,31)*180;

			AltitudeDirection = data[pos];
			pos+=1;
			AltitudeRaw = FlipUInt32(data, pos);
			pos+=4;
			SemiMajorUncertaintyValue = data[pos];
			pos+=1;
			SemiMinorUncertaintyValue = data[pos];
			pos+=1;
			MajorAxisOrientation = data[pos];
			pos+=1;
			AltitudeUncertaintyValue = data[pos];
			pos+=1;
			Confidence = data[pos];
			pos+=1;
			// Two 3-byte fields are skipped, which puts Week at offset 29.
			pos+=3;
			pos+=3;
			Week = FlipUInt16(data, pos);
			pos+=2;
			Milliseconds = FlipUInt32(data, pos);
			pos+=4;
			Microseconds = FlipUInt16(data, pos);
			pos+=2;
			Nanoseconds = FlipUInt16(data, pos);
			pos+=2;

			// Week and Milliseconds must be read before these calls.
			UpdateDate();
			UpdateTime();

			VisSats = data[pos];
			pos+=1;

			TrkSats = data[pos];
			pos+=1;

			Dop = BitConverter.ToUInt16(data, pos);
			pos+=2;

			pos+=4;
		
			Status = FlipUInt16(data, pos);
			pos+=2;

		
			if ((Status & 0x80) != 0)
			{
				Lock3D = true;
			}
			else
				Lock3D = false;
			if ((Status & 0x40) != 0)
			{
				Lock2D = true;
			}
			else
				Lock2D = false;

			// Both raw values carry 8 fractional bits, so 25600 gives 100.0.
			Altitude = (double)AltitudeRaw/256;
			Speed = (double)SpeedRaw/256;

			}
			catch
			{}

		}

		public void LoadNew(byte[] data, uint length)
		{
			NewGPS = true;

			try
			{
				ASCIIEncoding ascii = new ASCIIEncoding();
				// Fields are taken by position after splitting on commas, so an empty field still
				// holds its slot.
				string sentence = ascii.GetString(data,0,(int)length);
				string[] split = sentence.Split(new Char [] {','});
				if (split[1].Length>=6)
				{
					// The first six characters are hhmmss, so "123456.00" gives 12:34:56.
					int hhmmss=int.Parse(split[1].Substring(0,6));
					Hour = (byte)((double)hhmmss/10000);
					Minute = (byte)((hhmmss-Hour*10000)/100);
					Second = (byte)(hhmmss-Hour*10000-Minute*100);
				}
				// Position and altitude fields are empty while there is no fix; they give 0.
				double ddmm;
				double.TryParse(split[2], NumberStyles.Float, CultureInfo.InvariantCulture, out ddmm);
				// The ddmm.mmmm value is split into whole degrees and minutes, so 4916.45 gives 49
				// + 16.45/60 = 49.274.
				int  degrees = (int)(ddmm/100);
				LatDegrees = (((ddmm-(degrees*100))/60)+degrees);
				if (split[3].StartsWith("N"))
				{
					LatitudeSign=0;
				}
				else
					LatitudeSign=1;
				double.TryParse(split[4], NumberStyles.Float, CultureInfo.InvariantCulture, out ddmm);
				degrees = (int)(ddmm/100);
				LonDegrees = (((ddmm-(degrees*100))/60)+degrees);
				// A southern latitude only sets LatitudeSign, while a western longitude negates
				// LonDegrees.
				if (split[5].StartsWith("W"))
				{
					LonDegrees = 0-LonDegrees;
				}
				// An empty or non-numeric fix field throws here, so the lock flags, satellite
				// count and altitude keep their earlier values.
				int fix = int.Parse(split[6]);
				// This format knows no 2D lock, so one left by the binary format is cleared.
				Lock2D=false;
				if (fix>0)
				{
					Lock3D=true;
				}
				else
					Lock3D=false;
				TrkSats = byte.Parse(split[7]);
				double.TryParse(split[9], NumberStyles.Float, CultureInfo.InvariantCulture, out Altitude);

			}
			catch (Exception)
			{
			}
		}

		private void UpdateDate()
		{
			// Adds whole weeks since the fixed base date, then whole seconds of the week, because
			// the integer division drops milliseconds. For example, Week 1 with 86400000 ms lands
			// eight days after the base.
			WeekSeconds = (double)(Week)*7*24*60*60;
			DateTime Base = new DateTime(1999,8,22);
			Base = Base.AddSeconds(WeekSeconds);
			SubWeekSeconds = (double)(Milliseconds/1000);
			Base=Base.AddSeconds(SubWeekSeconds);
			this.Month = Base.Month;
			this.Day = Base.Day;
			this.Year = Base.Year;
		}

		private void UpdateTime()
		{
			// Milliseconds counts from the start of the week, so taking it modulo 24 hours gives
			// the time of day; 45296000 ms gives 12:34:56.
			uint t = Milliseconds;
			Hour = (byte)((t/3600000)%24);
			Minute = (byte)((t/60000)%60);
			Second = (byte)((t/1000)%60);
		}
		
		/// <summary>
		/// Reverses the bytes so that a most-significant-first value decodes correctly through
		/// BitConverter on a little-endian host. FlipInt32 and FlipUInt16 do the same for signed
		/// and 16-bit values.
		/// </summary>
		private uint FlipUInt32(byte[] data, int pos)
		{
			byte[] x = new byte[4];
			x[0] = data[pos+3];
			x[1] = data[pos+2];
			x[2] = data[pos+1];
			x[3] = data[pos];
			return BitConverter.ToUInt32(x, 0);
		}
		private int FlipInt32(byte[] data, int pos)
		{
			byte[] x = new byte[4];
			x[0] = data[pos+3];
			x[1] = data[pos+2];
			x[2] = data[pos+1];
			x[3] = data[pos];
			return BitConverter.ToInt32(x, 0);
		}
		private ushort FlipUInt16(byte[] data, int pos)
		{
			byte[] x = new byte[2];
			x[0] = data[pos+1];
			x[1] = data[pos];
			return BitConverter.ToUInt16(x, 0);
		}
	}
}
