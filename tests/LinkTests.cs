/*
 * Runs WiMax's command and record paths against an open Portal, without the main window. Each test
 * either feeds records with Send and one Port.Poll, or calls a WiMax setter and compares the bytes
 * read back by Sent. WiMax keeps its state in static members, so the constructor hands it this
 * test's Portal before any call, and Dispose closes that port again. Values written with Save, or
 * saved by an earlier call, are read back by later WiMax calls; that is how the restore checks
 * work.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace WiMax.Tests
{
    // The analyzer link: commands out through Portal and the stand-in, records in through
    // Portal.Poll to WiMax.ProcessRecord.
    public class LinkTests : Analyzer
    {
        /// <summary>
        /// The field is passed by ref, so WiMax and this class use the same Portal variable.
        /// </summary>
        Portal Port = new Portal();

        /// <summary>
        /// xUnit builds a new instance for every test, so the port is opened and closed around each
        /// one.
        /// </summary>
        public LinkTests()
        {
            WiMax.SetPortalReference(ref Port);
            Assert.True(Port.Open());
        }

        public override void Dispose()
        {
            Port.Close();
            base.Dispose();
        }

        [Fact]
        public void CommandIsSentAsOneChecksummedFrame()
        {
            // The bandwidth saved here is what SetWiMaxParms sends. The whole of Sent() is
            // compared, so exactly one frame may go out.
            Save.Write("WiBw", (short)WiMax.BW_5000);
            WiMax.SetWiMaxParms();
            Assert.Equal(new byte[] { 0x11, 0x12, 0x20, 0x01, 0x00, 0x02, 0x23, 0x11, 0x13 }, Sent());

            // A DLE in the payload goes out escaped
            File.Delete(Device + ".sent");
            // Deleting the sent file first leaves only this command's frame to compare.
            WiMax.SetSingleIndex(0x11);
            Assert.Equal(new byte[] { 0x11, 0x12, 0x0d, 0x11, 0x14, 0x00, 0x1c, 0x11, 0x13 }, Sent());
        }

        [Fact]
        public void FirmwareVersionAndSerialNumberArrive()
        {
            // Both frames are queued before one Poll, which has to decode them in turn.
            Send(Frame(WiMax.rspGetFirmwareVersion, Bytes("V1.23")), Frame(WiMax.rspGetSerialNumber, Bytes("ABC123")));
            Port.Poll();
            Assert.Equal("V1.23", WiMax.FirmwareVersion);
            Assert.Equal("ABC123", WiMax.SerialNumber);
            Assert.Equal("ABC123", new string(WiMax.chSerialNumber));
            // The firmware array is longer than the text and holds a NUL after it, hence
            // StartsWith rather than Equal.
            Assert.StartsWith("V1.23\0", new string(WiMax.chFirmwareVersion));

            // A set-frequency reply is stored without a dialog (any dialog shown is closed)
            bool dialog = false;
            // A Forms timer ticks only while messages are pumped, as a modal dialog's loop does.
            // So the flag is set only if Poll shows a dialog, and the tick then closes it so the
            // test cannot hang.
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
            t.Interval = 50;
            t.Tick += (s, e) => { foreach (Form f in Application.OpenForms) { dialog = true; f.Close(); } };
            t.Start();
            Send(Frame(WiMax.rspSetFrequency, Bytes(12085u)));
            Port.Poll();
            // Stopped so that it cannot close forms belonging to later steps.
            t.Stop();
            Assert.False(dialog);
            Assert.Equal(2, WiMax.CurrentChannel);
        }

        [Fact]
        public void FrameWithWrongChecksumIsDropped()
        {
            byte[] bad = Frame(WiMax.rspGetFirmwareVersion, Bytes("BAD"));
            // One bit is flipped in the third byte from the end. The GOOD frame queued ahead of it
            // must stay the stored version.
            bad[bad.Length - 3] ^= 0x01;
            Send(Frame(WiMax.rspGetFirmwareVersion, Bytes("GOOD")), bad);
            Port.Poll();
            Assert.Equal("GOOD", WiMax.FirmwareVersion);

            // The decoder is ready for the next frame
            Send(Frame(WiMax.rspGetFirmwareVersion, Bytes("NEXT")));
            // A frame after the bad one decodes normally, so the dropped frame leaves no partial
            // state behind.
            Port.Poll();
            Assert.Equal("NEXT", WiMax.FirmwareVersion);
        }

        [Fact]
        public void SpectrumPacketIsLoaded()
        {
            WiMax.SpectrumPktRcvd = false;
            // Levels arrive in sixteenths: -1600, -800, -1920 and -1280 give the -100, -50, -120
            // and -80 asserted below.
            Send(Frame(WiMax.rspSpectrumData, Bytes((byte)1, 49000u, 4u, (ushort)1, (ushort)800, (short)-80, (ushort)0,
                (short)-40, (ushort)1, 49000u, (ushort)4, (short)-1600, (short)-800, (short)-1920, (short)-1280)));
            Port.Poll();
            Assert.True(WiMax.SpectrumPktRcvd);
            Assert.Equal(49000u, WiMax.SpecData.StartBin);
            Assert.Equal(4, WiMax.SpecData.Length);
            Assert.Equal(new short[] { -100, -50, -120, -80 }, new ArraySegment<short>(WiMax.SpecData.rssi, 0, 4));
            Assert.Equal(-50, WiMax.SpecData.PeakRSSI);
            // At 0.05 MHz per bin, bin 49000 is 2450 MHz, and the -50 peak at index 1 sits at
            // 49001 × 0.05 = 2450.05.
            Assert.Equal(2450.05, WiMax.SpecData.PeakFrequency, 6);
            Assert.Equal(100, WiMax.SpecData.GetResBW());
            Assert.True(WiMax.SpecData.TriggerData);
        }

        [Fact]
        public void WiMaxPacketLoadsPreamblesWithCinrAndRssi()
        {
            WiMax.WiMaxPktRcvd = false;
            // Each element is an id, a length and its payload. The CINR and RSSI element after a
            // preamble element fills that same entry: 160/16 = 10 and -1040/16 = -65.
            Send(Frame(WiMax.rspWiMaxData, Bytes(
                (ushort)WiMaxData.EID_PREAMBLE_DETECT, (ushort)3, (byte)5, (ushort)0,
                (ushort)WiMaxData.EID_TOTAL_CINR_RSSI, (ushort)4, (short)160, (short)-1040,
                (ushort)WiMaxData.EID_PREAMBLE_DETECT, (ushort)3, (byte)7, (ushort)0,
                (ushort)WiMaxData.EID_TOTAL_CINR_RSSI, (ushort)4, (short)80, (short)-1200)));
            Port.Poll();
            Assert.True(WiMax.WiMaxPktRcvd);
            Assert.Equal(2, WiMax.WiData.PaCount);
            Assert.Equal(5, WiMax.WiData.Pa[0].index);
            Assert.Equal(10.0, WiMax.WiData.Pa[0].cinr);
            Assert.Equal(-65.0, WiMax.WiData.Pa[0].rssi);
            Assert.Equal(7, WiMax.WiData.Pa[1].index);
            Assert.Equal(-75.0, WiMax.WiData.Pa[1].rssi);
        }

        [Fact]
        public void BandDataLimitsTheSweep()
        {
            // The count 2 is followed by one start and stop pair per band: 49000 to 50000, then
            // 50000 to 52000.
            Send(Frame(WiMax.rspGetBandData, Bytes((ushort)2, 49000u, 50000u, 50000u, 52000u)));
            Port.Poll();
            Assert.Equal(2, WiMax.Rf.CBands);
            Assert.Equal(52000u, WiMax.Rf.CBand[1].Stop);

            // 2000 MHz lies below the first band, so the start is held at its lower edge, 49000. A
            // stop of 3000 MHz is held at 52000, leaving 52000 - 49000 = 3000 bins.
            WiMax.SetStart(2000.0);
            Assert.Equal(49000u, WiMax.SpecParms.StartBin);
            WiMax.SetStop(3000.0);
            Assert.Equal(3000u, WiMax.SpecParms.NumberOfBins);
        }

        [Fact]
        public void GpsPacketsOfBothFormatsAreLoaded()
        {
            Send(Frame(WiMax.rspGPSData, Bytes(new byte[4], (byte)0, new byte[] { 0x40, 0, 0, 0 }, new byte[] { 0xc0, 0, 0, 0 },
                new byte[] { 0, 0, 0, 0x64, 0 }, new byte[11], new byte[] { 0x03, 0xe8, 0x00, 0x38, 0xcf, 0xf8 }, new byte[4], (byte)9, (byte)7,
                new byte[6], new byte[] { 0x00, 0x80 })));
            Port.Poll();
            Assert.Equal(45.0, WiMax.ThisGPS.LatDegrees);
            Assert.Equal(-90.0, WiMax.ThisGPS.LonDegrees);
            Assert.Equal(new byte[] { 1, 2, 3 }, new[] { WiMax.ThisGPS.Hour, WiMax.ThisGPS.Minute, WiMax.ThisGPS.Second });
            Assert.Equal(7, WiMax.ThisGPS.TrkSats);
            Assert.True(WiMax.ThisGPS.Lock3D);
            Assert.Equal(100.0, WiMax.ThisGPS.Altitude);

            // Read the same under a culture whose decimal mark is a comma
            Send(Frame(WiMax.rspNewGPSData, Bytes("$GPGGA,123456,4807.038,N,01131.000,W,0,08,0.9,545.4,M")));
            // The culture is restored in finally, so a failed parse does not leave de-DE on the
            // thread.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try { Port.Poll(); }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
            Assert.Equal(12, WiMax.ThisGPS.Hour);
            // GGA latitude is ddmm.mmm: 48 + 7.038/60 = 48.1173. Likewise 011°31.000' W gives -(11
            // + 31/60) = -11.5167.
            Assert.Equal(48.1173, WiMax.ThisGPS.LatDegrees, 4);
            Assert.Equal(-11.5167, WiMax.ThisGPS.LonDegrees, 4);
            // A fix quality of 0 clears Lock3D. The satellite count 08 and the altitude 545.4 come
            // from the fields after it.
            Assert.False(WiMax.ThisGPS.Lock3D);
            Assert.Equal(8, WiMax.ThisGPS.TrkSats);
            Assert.Equal(545.4, WiMax.ThisGPS.Altitude);
        }

        [Fact]
        public void SpectrumSettingsAreSentAndRestored()
        {
            WiMax.InitializeScanData();
            WiMax.SetCenterFrequency(2500.0);
            WiMax.SetTriggerOn();
            // Only the frame sent by SetRefLvl is left to compare, and it must carry the center
            // and trigger set just before.
            File.Delete(Device + ".sent");
            WiMax.SetRefLvl(-50);
            byte[] expected = Frame(WiMax.cmdSetScanData, Bytes((byte)1, 49000u, 2000u, (ushort)1, (ushort)800,
                (short)-80, (ushort)0, (short)-50, (ushort)1, (ushort)800));
            Assert.Equal(expected, Sent());

            // The next start restores them and sends them again
            WiMax.SpecParms = new SpectrumParms();
            File.Delete(Device + ".sent");
            // Fresh parameters make InitializeScanData the only source of the restored trigger and
            // of the byte-equal frame.
            WiMax.InitializeScanData();
            Assert.True(WiMax.SpecParms.Trigger);
            Assert.Equal(expected, Sent());
        }

        [Fact]
        public void FrequencyListIsSavedRestoredAndCappedAt16()
        {
            // With nothing saved, the list starts with a single entry, 49800.
            WiMax.SendFrequencyList();
            Assert.Equal(1, WiMax.FrequencyListLength);
            Assert.Equal(49800u, WiMax.FrequencyList[0]);

            WiMax.ClearFrequencyList();
            // AddFrequency returns 0 while there is room and -1 once 16 entries are held.
            for (int i = 0; i < 16; i++)
                Assert.Equal(0, WiMax.AddFrequency(2300 + i * 10));
            Assert.Equal(-1, WiMax.AddFrequency(2500));
            WiMax.SendFrequencyList();

            // The next run restores the 16 saved entries
            WiMax.FrequencyListUpdated = false;
            // Clearing FrequencyListUpdated and the list makes SendFrequencyList restore the saved
            // entries. The last one, 2450 MHz, is 49000 at 0.05 MHz per bin.
            WiMax.ClearFrequencyList();
            File.Delete(Device + ".sent");
            WiMax.SendFrequencyList();
            Assert.Equal(16, WiMax.FrequencyListLength);
            Assert.Equal(49000u, WiMax.FrequencyList[15]);
            // The count 16 appears at index 3 of the sent frame.
            Assert.Equal(16, Sent()[3]);
        }
    }
}
