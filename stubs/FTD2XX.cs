// Stand-in for the FTDI D2XX driver and the analyzer behind it: not the vendor's driver.
// The file that the environment variable FTD2XX_DEVICE names plays the analyzer: the program
// reads its bytes in order (bytes appended while it runs arrive too), and what the program
// writes is appended to <file>.sent. Unset, or no such file: no device is listed.
using System;
using System.IO;

namespace WiMax
{
	static class FTD2XX
	{
		public enum FT_STATUS
		{
			FT_OK = 0,
			FT_INVALID_HANDLE = 1,
			FT_DEVICE_NOT_FOUND = 2
		}

		public class DeviceListInfoNode
		{
			public string SerialNumber;
			public string Description;
		}

		static FileStream Device = null;	// The open device file
		static string SentFile = "";
		static int Handle = 0;				// The handle Open gave last

		static string DeviceFile()
		{
			string name = Environment.GetEnvironmentVariable("FTD2XX_DEVICE");
			return (name != null && File.Exists(name)) ? name : null;
		}

		static bool Valid(IntPtr handle)
		{
			return Device != null && handle.ToInt32() == Handle;
		}

		public static FT_STATUS GetDeviceInfoList(out DeviceListInfoNode[] nodes, ref uint count)
		{
			if (DeviceFile() == null)
			{
				nodes = new DeviceListInfoNode[0];
			}
			else
			{
				nodes = new DeviceListInfoNode[1];
				nodes[0] = new DeviceListInfoNode();
				nodes[0].SerialNumber = "BVS-YFIN01";
				nodes[0].Description = "WiMax analyzer (device file)";
			}
			count = (uint)nodes.Length;
			return FT_STATUS.FT_OK;
		}

		public static FT_STATUS Open(uint index, ref IntPtr handle)
		{
			string name = DeviceFile();
			if (name == null || index != 0)
				return FT_STATUS.FT_DEVICE_NOT_FOUND;
			if (Device != null)
				Device.Close();
			Device = new FileStream(name, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete, 1);
			SentFile = name + ".sent";
			handle = new IntPtr(++Handle);
			return FT_STATUS.FT_OK;
		}

		public static FT_STATUS Close(IntPtr handle)
		{
			if (!Valid(handle))
				return FT_STATUS.FT_INVALID_HANDLE;
			Device.Close();
			Device = null;
			return FT_STATUS.FT_OK;
		}

		public static FT_STATUS SetBaudRate(IntPtr handle, uint baud)
		{
			return Valid(handle) ? FT_STATUS.FT_OK : FT_STATUS.FT_INVALID_HANDLE;
		}

		public static FT_STATUS SetDataCharacteristics(IntPtr handle, byte bits, byte stop, byte parity)
		{
			return Valid(handle) ? FT_STATUS.FT_OK : FT_STATUS.FT_INVALID_HANDLE;
		}

		public static FT_STATUS SetFlowControl(IntPtr handle, ushort flow, byte xon, byte xoff)
		{
			return Valid(handle) ? FT_STATUS.FT_OK : FT_STATUS.FT_INVALID_HANDLE;
		}

		public static FT_STATUS SetRts(IntPtr handle)
		{
			return Valid(handle) ? FT_STATUS.FT_OK : FT_STATUS.FT_INVALID_HANDLE;
		}

		public static FT_STATUS ClrRts(IntPtr handle)
		{
			return Valid(handle) ? FT_STATUS.FT_OK : FT_STATUS.FT_INVALID_HANDLE;
		}

		//
		// Bytes of the device file not read yet
		//
		public static FT_STATUS GetStatus(IntPtr handle, ref uint rx, ref uint tx, ref uint events)
		{
			if (!Valid(handle))
				return FT_STATUS.FT_INVALID_HANDLE;
			rx = (uint)(Device.Length - Device.Position);
			tx = 0;
			events = 0;
			return FT_STATUS.FT_OK;
		}

		public static FT_STATUS Read(IntPtr handle, byte[] buffer, uint count, out uint read)
		{
			read = 0;
			if (!Valid(handle))
				return FT_STATUS.FT_INVALID_HANDLE;
			read = (uint)Device.Read(buffer, 0, (int)count);
			return FT_STATUS.FT_OK;
		}

		//
		// What the program sends is appended to <file>.sent
		//
		public static FT_STATUS Write(IntPtr handle, byte[] buffer, uint count, out uint written)
		{
			written = 0;
			if (!Valid(handle))
				return FT_STATUS.FT_INVALID_HANDLE;
			using (FileStream sent = new FileStream(SentFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
			{
				sent.Write(buffer, 0, (int)count);
			}
			written = count;
			return FT_STATUS.FT_OK;
		}
	}
}
