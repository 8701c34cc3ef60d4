using System;

namespace WiMax
{
	//
	// Frame bytes of the analyzer link
	//
	public enum PCCOMM_SYNCH : byte
	{
		DLE = 0x11,
		STX = 0x12,
		ETX = 0x13,
		DLE_DLE = 0x14
	}
	public enum PCCOMM_SUCCESS
	{
		SUCCESS = 0
	}

	//
	// The analyzer link: frames commands out through USB and hands each whole record
	// that comes back to WiMax.ProcessRecord. The frames are coded by SimWiMax.
	//
	public class Portal
	{
		USB Usb = new USB();
		public Log Log = new Log();		// Records are written to it while it is logging

		//
		// Says whether an analyzer was found
		//
		public bool Open()
		{
			SimWiMax.Reset();
			return Usb.Connect();
		}
		public void Close()
		{
			Usb.Close();
		}
		//
		// b[0] is the record ID, the rest the payload; the checksum makes the XOR of all zero
		//
		public void Write(byte[] b, uint length)
		{
			byte[] record = new byte[length + 1];
			for (uint i = 0; i < length; i++)
			{
				record[i] = b[i];
				record[length] ^= b[i];
			}
			SimWiMax.Format(record, length + 1);
			Usb.Write(SimWiMax.RecordOut, 0, SimWiMax.RecordOutLength);
		}
		//
		// Decodes what has arrived; the checksum byte is not handed on
		//
		public void Poll()
		{
			byte[] buffer;
			int n = Usb.Read(out buffer, 0, 8192);
			for (int i = 0; i < n; i++)
			{
				SimWiMax.Process(buffer[i]);
				if (SimWiMax.RecordComplete())
				{
					byte id = SimWiMax.RecordID;
					uint length = Math.Max(SimWiMax.RecordLength, 1) - 1;
					byte[] data = new byte[length];
					Array.Copy(SimWiMax.RecordData, data, length);
					SimWiMax.Reset();
					if (Log.Logging)
					{
						Log.Write(id, data, length);
					}
					WiMax.ProcessRecord(id, data, length);
				}
			}
		}
	}
}
