using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WiMax.Tests
{
    // Each test gets a fresh device file playing the analyzer and no saved settings. The core is
    // static state, so the parts the tests touch are reset here.
    public abstract class Analyzer : IDisposable
    {
        protected readonly string Device = Path.GetTempFileName();

        protected Analyzer()
        {
            Environment.SetEnvironmentVariable("FTD2XX_DEVICE", Device);
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree("EVRAFENYellowFin", false);
            WiMax.SpecParms = new SpectrumParms();
            WiMax.SpecData = new SpectrumData();
            WiMax.WiData = new WiMaxData();
            WiMax.ThisGPS = new GPSData();
            WiMax.Rf = new RF();
            WiMax.FrequencyListUpdated = false;
            WiMax.FrequencyListLength = 0;
            WiMax.FrequencyListIndex = 0;
            WiMax.SpectrumPktRcvd = WiMax.WiMaxPktRcvd = WiMax.WiMaxDataRcvd = WiMax.SingleIndexPktRcvd = false;
        }

        public virtual void Dispose()
        {
            Environment.SetEnvironmentVariable("FTD2XX_DEVICE", null);
            File.Delete(Device);
            File.Delete(Device + ".sent");
        }

        // One frame as the analyzer sends it: DLE STX, ID, payload, XOR checksum, DLE ETX,
        // with each DLE inside escaped as DLE DLE_DLE.
        public static byte[] Frame(byte id, params byte[] payload)
        {
            List<byte> inner = new List<byte>();
            inner.Add(id);
            inner.AddRange(payload);
            byte cs = 0;
            foreach (byte b in inner)
                cs ^= b;
            inner.Add(cs);
            List<byte> frame = new List<byte> { 0x11, 0x12 };
            foreach (byte b in inner)
            {
                frame.Add(b);
                if (b == 0x11)
                    frame.Add(0x14);
            }
            frame.Add(0x11);
            frame.Add(0x13);
            return frame.ToArray();
        }

        // Appends bytes to the device file, as the analyzer sending them.
        protected void Send(params byte[][] frames)
        {
            using (FileStream f = new FileStream(Device, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                foreach (byte[] b in frames)
                    f.Write(b, 0, b.Length);
        }

        protected byte[] Sent()
        {
            return File.Exists(Device + ".sent") ? File.ReadAllBytes(Device + ".sent") : new byte[0];
        }

        protected static byte[] Bytes(params object[] values)
        {
            List<byte> b = new List<byte>();
            foreach (object v in values)
            {
                if (v is byte) b.Add((byte)v);
                else if (v is short) b.AddRange(BitConverter.GetBytes((short)v));
                else if (v is ushort) b.AddRange(BitConverter.GetBytes((ushort)v));
                else if (v is uint) b.AddRange(BitConverter.GetBytes((uint)v));
                else if (v is string) b.AddRange(System.Text.Encoding.ASCII.GetBytes((string)v));
                else b.AddRange((byte[])v);
            }
            return b.ToArray();
        }
    }
}
