/*
 * Runs MainForm as a user would. Each test builds and shows the form, pumps the message loop so
 * its timer and reply handling run, and answers modal dialogs from a Forms timer queued before the
 * click that opens them. Records fed with Send are checked by their effect on controls, saved
 * values or drawn pixels, and outgoing commands are found anywhere in Sent with Has. Each test
 * gets its own empty temporary folder as the current directory, so files written there, such as
 * the log, start fresh and are deleted with it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace WiMax.Tests
{
    // Every view from the program's start: the main window as Program creates it, its timer
    // running, the stand-in file playing the analyzer.
    public class MainFormTests : Analyzer
    {
        MainForm Form;
        /// <summary>
        /// The Guid makes the folder unique to each test instance.
        /// </summary>
        readonly string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public MainFormTests()
        {
            Directory.CreateDirectory(Folder);
            Environment.CurrentDirectory = Folder;
        }

        public override void Dispose()
        {
            if (Form != null && !Form.IsDisposed)
                Form.Close();
            // The current directory is moved out first, because a folder in use as the current
            // directory cannot be deleted.
            Environment.CurrentDirectory = Path.GetTempPath();
            Directory.Delete(Folder, true);
            base.Dispose();
        }

        /// <summary>
        /// The 150 ms pump lets the form send its startup commands and handle any records queued
        /// before it.
        /// </summary>
        void Start()
        {
            Form = new MainForm();
            Form.Show();
            Pump(150);
        }

        // Runs the message loop, and so the window's timer, for a while
        static void Pump(int ms)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            // DoEvents handles pending messages on this thread, Forms timer ticks included. The
            // sleep keeps the loop from spinning.
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        IEnumerable<T> All<T>(Control c = null)
        {
            // Depth-first: each control is yielded before its children. With no argument, the
            // search starts at Form.
            foreach (Control child in (c ?? Form).Controls)
            {
                // The cast goes through object because T has no constraint tying it to Control.
                if (child is T)
                    yield return (T)(object)child;
                foreach (T t in All<T>(child))
                    yield return t;
            }
        }

        ColorButton Button(string text)
        {
            // Takes the first match in depth-first order, so "Trigger O" finds that button in
            // either state. It throws when no button matches.
            return All<ColorButton>().First(b => b.Text.StartsWith(text));
        }

        void Page(int index)
        {
            // Setting SelectedIndex switches the page at once, so the scan test checks frames
            // right after Page without pumping.
            All<TabControl>().Single().SelectedIndex = index;
        }

        static bool Has(byte[] sent, byte[] frame)
        {
            // Tries every offset where the frame fits. A frame longer than sent gives false; an
            // empty frame gives true.
            for (int i = 0; i + frame.Length <= sent.Length; i++)
                if (sent.Skip(i).Take(frame.Length).SequenceEqual(frame))
                    return true;
            return false;
        }

        // Answers the next dialog of type T, once it is shown, as the user would
        static void Answer<T>(Action<T> user) where T : Form
        {
            // PerformClick blocks until the modal dialog closes, so the answer must be queued
            // before the click. The dialog's own loop pumps this timer, which waits for a visible
            // T, stops itself and then acts once.
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
            t.Interval = 50;
            t.Tick += (s, e) =>
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (dialog == null)
                    return;
                t.Stop();
                user(dialog);
            };
            t.Start();
        }

        static void Type(string keys, string last)
        {
            // Presses each character of keys on the pad, then last, such as "OK" or "CANCEL".
            Answer<NumericEntry>(ne =>
            {
                NumPad pad = ne.Controls.Find("pNumPad", false)[0].Controls.OfType<NumPad>().Single();
                foreach (string k in keys.Select(c => c.ToString()).Concat(new[] { last }))
                    pad.Controls.OfType<Button>().Single(b => b.Text == k).PerformClick();
            });
        }

        static int Pixels(Control c, Color color)
        {
            // Draws the control into a bitmap and counts exact color matches in its upper half
            // only, since y stops at Height / 2.
            using (Bitmap b = new Bitmap(c.Width, c.Height))
            {
                c.DrawToBitmap(b, new Rectangle(0, 0, c.Width, c.Height));
                int n = 0;
                for (int x = 0; x < b.Width; x++)
                    for (int y = 0; y < b.Height / 2; y++)
                        if (b.GetPixel(x, y).ToArgb() == color.ToArgb())
                            n++;
                return n;
            }
        }

        [Fact]
        public void StartConnectsAndSendsTheSavedSettings()
        {
            Send(Frame(WiMax.rspGetFirmwareVersion, Bytes("FW 2.1")), Frame(WiMax.rspGetSerialNumber, Bytes("YF0042")));
            Start();
            byte[] sent = Sent();
            // Only presence is checked here, not order.
            foreach (byte[] cmd in new[] { Frame(0x01), Frame(0x02), Frame(0x07), Frame(0x09, 1), Frame(0x0f), Frame(0x03, 3) })
                Assert.True(Has(sent, cmd));
            Assert.True(Has(sent, Frame(0x20, 2, 0x00, 0x04)));
            // The frequency list holding its single default entry, 49800.
            Assert.True(Has(sent, Frame(0x0e, Bytes((byte)1, 49800u))));
            Assert.True(Has(sent, Frame(0x06, Bytes((byte)1, 48000u, 2000u, (ushort)1, (ushort)800, (short)-80, (ushort)0,
                (short)-70, (ushort)0, (ushort)800))));
            // One label shows both the firmware version and the serial number from the replies
            // queued before Start.
            Assert.Contains(All<Label>(), l => l.Text.Contains("FW 2.1") && l.Text.Contains("YF0042"));
        }

        [Fact]
        public void StartWithoutAnalyzerSaysSoAndWorks()
        {
            // With the variable cleared, the form finds no analyzer, and switching to the scan
            // page still sends nothing.
            Environment.SetEnvironmentVariable("FTD2XX_DEVICE", null);
            Start();
            Assert.Contains(All<Label>(), l => l.Text == "No analyzer");
            Page(1);
            Pump(150);
            Assert.Empty(Sent());
        }

        [Fact]
        public void SpectrumIsDrawnWithItsTraces()
        {
            Start();
            Grid grid = All<Grid>().First();
            byte[] header = Bytes((byte)1, 49000u, 100u, (ushort)1, (ushort)800, (short)-80, (ushort)0, (short)-40,
                (ushort)0, 49000u, (ushort)100);
            // Levels are in sixteenths: every bin sits at -120 except bin 50, which is at -40.
            short[] level = Enumerable.Repeat((short)(-120 * 16), 100).ToArray();
            level[50] = -40 * 16;
            Send(Frame(WiMax.rspSpectrumData, Bytes(header, level.SelectMany(BitConverter.GetBytes).ToArray())));
            Pump(150);
            // 100 bins give a last index of 99.
            Assert.Equal(99u, grid.DataRight);
            Assert.Equal(-40, grid.DataTop);
            Assert.Equal(-140, grid.DataBottom);

            // PEAK holds the peak of the first sweep when the next has none; OFF hides it
            ColorButton peak = All<ColorButton>(All<TraceControl>().Single()).Single(b => (int)b.Tag == 256 + 1);
            peak.PerformClick();
            Send(Frame(WiMax.rspSpectrumData, Bytes(header, level.SelectMany(BitConverter.GetBytes).ToArray())));
            Pump(150);
            level[50] = -120 * 16;
            Send(Frame(WiMax.rspSpectrumData, Bytes(header, level.SelectMany(BitConverter.GetBytes).ToArray())));
            Pump(150);
            // The second sweep has no spike, so blue pixels after it come from the held peak
            // trace.
            Color blue = Color.FromArgb(96, 96, 255);
            Assert.NotEqual(0, Pixels(grid, blue));
            All<ColorButton>(All<TraceControl>().Single()).Single(b => (int)b.Tag == 256 + 4).PerformClick();
            Assert.Equal(0, Pixels(grid, blue));
        }

        [Fact]
        public void SpectrumSettingsAreSentSavedAndRestored()
        {
            Start();
            // Each Type is queued before the click that opens the entry dialog. A center of 2500
            // MHz over 2000 bins starts at bin 49000.
            Type("2500", "OK");
            Button("Center").PerformClick();
            Assert.Equal(49000u, WiMax.SpecParms.StartBin);
            Type("50", "OK");
            Button("Ref Level").PerformClick();
            Button("Trigger Off").PerformClick();
            byte[] settings = Frame(0x06, Bytes((byte)1, 49000u, 2000u, (ushort)1, (ushort)800, (short)-80, (ushort)0,
                (short)-50, (ushort)1, (ushort)800));
            Assert.True(Has(Sent(), settings));

            int length = Sent().Length;
            // CANCEL must leave both the start bin and the sent bytes untouched.
            Type("2400", "CANCEL");
            Button("Center").PerformClick();
            Assert.Equal(49000u, WiMax.SpecParms.StartBin);
            Assert.Equal(length, Sent().Length);

            // The next start sends them again
            Form.Close();
            File.Delete(Device + ".sent");
            // Resetting SpecParms means the resent frame and the Trigger On label can come only
            // from what the first run saved.
            WiMax.SpecParms = new SpectrumParms();
            Start();
            Assert.True(Has(Sent(), settings));
            Assert.Equal("Trigger On", Button("Trigger O").Text);
        }

        [Fact]
        public void ScanShowsFrequenciesAndPreamblesAndLocksOnAClick()
        {
            // Two saved scan entries, 49800 and 46002, are loaded when the form starts.
            Save.Write("ScanListCount", 2);
            Save.Write("ScanList0", 49800);
            Save.Write("ScanList1", 46002);
            Start();
            Page(1);
            Pump(150);
            Assert.True(Has(Sent(), Frame(0x0c, 0, 0)));
            Assert.True(Has(Sent(), Frame(0x03, 5)));

            // The frequency change points at 46002, the second entry. The data carries preamble 20
            // with CINR 160/16 = 10 and RSSI -640/16 = -40.
            Send(Frame(WiMax.rspWiFrequencyChanged, Bytes(46002u)),
                Frame(WiMax.rspWiMaxData, Bytes((ushort)1, (ushort)3, (byte)20, (ushort)0, (ushort)4, (ushort)4, (short)160, (short)-640)));
            Pump(150);
            FrequencyBox[] boxes = All<FrequencyBox>().ToArray();
            // Box 1 belongs to the frequency with data, so it must draw more of its color than box
            // 0.
            Assert.True(Pixels(boxes[1], WiMax.FrequencyColor[1]) > Pixels(boxes[0], WiMax.FrequencyColor[0]));
            Assert.NotEqual(0, Pixels(All<BarChart>().Single(), WiMax.FrequencyColor[1]));
            // A narrow window still shows the bar
            Form.ClientSize = new Size(270, 700);
            All<BarChart>().Single().Invalidate();
            Pump(150);
            Assert.NotEqual(0, Pixels(All<BarChart>().Single(), WiMax.FrequencyColor[1]));
            Form.ClientSize = new Size(1000, 700);

            // OnClick is protected on Control, so reflection raises the box's click. That click
            // sends a list holding only 46002.
            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(boxes[1], new object[] { EventArgs.Empty });
            Assert.True(Has(Sent(), Frame(0x0e, Bytes((byte)1, 46002u))));

            // Picking the page again scans the list
            File.Delete(Device + ".sent");
            // Leaving the page and coming back resends the whole saved list of two.
            Page(0);
            Page(1);
            Assert.True(Has(Sent(), Frame(0x0e, Bytes((byte)2, 49800u, 46002u))));
        }

        [Fact]
        public void BandwidthIsChosenSavedAndSent()
        {
            Start();
            Page(1);
            // b350 is pressed in the Parms dialog that the Bandwidth button opens. The choice is
            // saved as WiBw and sent.
            Answer<Parms>(p => ((Button)p.Controls.Find("b350", false)[0]).PerformClick());
            Button("Bandwidth").PerformClick();
            // The default of 0 passed to Restore.Read would show up if nothing had been saved.
            Assert.Equal((short)WiMax.BW_3500, Restore.Read("WiBw", (short)0));
            Assert.True(Has(Sent(), Frame(0x20, WiMax.BW_3500, 0x00, 0x02)));

            Color shown = Color.Empty;
            // Reopened, the dialog marks the current choice LightBlue, and it is closed without a
            // new choice.
            Answer<Parms>(p => { shown = p.Controls.Find("b350", false)[0].BackColor; p.Close(); });
            Button("Bandwidth").PerformClick();
            Assert.Equal(Color.LightBlue, shown);
        }

        [Fact]
        public void ScanListIsAddedToAndCleared()
        {
            Start();
            Page(1);
            Type("2500", "OK");
            Button("Add Frequency").PerformClick();
            Type("2600", "OK");
            Button("Add Frequency").PerformClick();
            // 2500 and 2600 MHz become 50000 and 52000, added after the existing 49800 for three
            // entries.
            Assert.True(Has(Sent(), Frame(0x0e, Bytes((byte)3, 49800u, 50000u, 52000u))));
            Assert.Equal(3, All<FrequencyBox>().Count(b => b.Visible));

            int length = Sent().Length;
            Type("2700", "CANCEL");
            Button("Add Frequency").PerformClick();
            Assert.Equal(length, Sent().Length);

            Button("Clear List").PerformClick();
            Assert.True(Has(Sent(), Frame(0x0e, 0)));
            // Passing -1 as the default proves that a count of 0 was actually written.
            Assert.Equal(0, Restore.Read("ScanListCount", -1));
            Assert.Equal(0, All<FrequencyBox>().Count(b => b.Visible));
        }

        [Fact]
        public void SingleIndexIsSentAndItsMultipathPlotted()
        {
            Start();
            Page(2);
            Type("23", "OK");
            Button("Index").PerformClick();
            Assert.True(Has(Sent(), Frame(0x0c, 3, 0)));
            Assert.True(Has(Sent(), Frame(0x0d, 23, 0)));
            Assert.True(Has(Sent(), Frame(0x03, 6)));

            // 341 pairs: pair 10, at indexes 20 and 21, holds (300, -400), whose magnitude of 500
            // is the top the grid is expected to reach.
            short[] mp = new short[2 * 341];
            mp[20] = 300;
            mp[21] = -400;
            // The payload holds a preamble element, a CINR and RSSI element (224/16 = 14, -1056/16
            // = -66), and element 2, which carries the pair array with its length in bytes.
            Send(Frame(WiMax.rspSingleIndexData, Bytes((ushort)1, (ushort)3, (byte)23, (ushort)0, (ushort)4, (ushort)4,
                (short)224, (short)-1056, (ushort)2, (ushort)(mp.Length * 2), mp.SelectMany(BitConverter.GetBytes).ToArray())));
            Pump(150);
            Grid grid = All<Grid>().Last();
            // 341 pairs give a last index of 340.
            Assert.Equal(340u, grid.DataRight);
            Assert.Equal(500, grid.DataTop);
        }

        [Fact]
        public void GpsPacketsOfBothFormatsAreShown()
        {
            Start();
            Page(3);
            GPS gps = All<GPS>().Single();
            Send(Frame(WiMax.rspGPSData, Bytes(new byte[4], (byte)0, new byte[] { 0x40, 0, 0, 0 }, new byte[] { 0xc0, 0, 0, 0 },
                new byte[26], (byte)9, (byte)7, new byte[6], new byte[] { 0x00, 0x40 })));
            Pump(150);
            Assert.Equal("45.00000 N", gps.Text[0].Text);
            Assert.Equal("90.00000 W", gps.Text[1].Text);
            Assert.Equal("2D LOCK", gps.Text[6].Text);

            // Fix quality 1 gives 3D LOCK, 01131.000 E gives +11.51667, and 101530 becomes
            // 10:15:30.
            Send(Frame(WiMax.rspNewGPSData, Bytes("$GPGGA,101530,4807.038,N,01131.000,E,1,08,0.9,545.4,M")));
            Pump(150);
            Assert.Equal("10:15:30", gps.Text[3].Text);
            Assert.Equal("11.51667 E", gps.Text[1].Text);
            Assert.Equal("3D LOCK", gps.Text[6].Text);

            // Without a fix the position fields are empty: the lock and count are the new ones
            Send(Frame(WiMax.rspNewGPSData, Bytes("$GPGGA,101600,,,,,0,03,,,M")));
            Pump(150);
            Assert.Equal("10:16:00", gps.Text[3].Text);
            Assert.Equal("3", gps.Text[5].Text);
            Assert.Equal("UNLOCKED", gps.Text[6].Text);
        }

        [Fact]
        public void BatteryIsAskedEveryTenSecondsAndShown()
        {
            Start();
            byte[] ask = Frame(WiMax.cmdGetBatteryLevel);
            // The first battery request goes out while the form starts.
            Assert.True(Has(Sent(), ask));
            Send(Frame(WiMax.rspGetBatteryLevel, Bytes((byte)0, (ushort)55, (ushort)7400, (ushort)0)));
            Pump(150);
            Bar bar = All<Bar>().Single();
            Assert.Equal(55, bar.Value);
            Assert.NotEqual(0, Pixels(bar, Color.Green));

            // A vertical bar is drawn too, rising from the bottom
            bar.SetVertical();
            // A value of 90 on the vertical bar must still paint green.
            Send(Frame(WiMax.rspGetBatteryLevel, Bytes((byte)0, (ushort)90, (ushort)7400, (ushort)0)));
            Pump(150);
            Assert.NotEqual(0, Pixels(bar, Color.Green));

            File.Delete(Device + ".sent");
            // After clearing, no request goes out for 9 s, and then one arrives within the next
            // 2.5 s, which fits a ten-second period.
            Pump(9000);
            Assert.False(Has(Sent(), ask));
            Pump(2500);
            Assert.True(Has(Sent(), ask));
        }

        [Fact]
        public void LogWritesEveryRecordAfterItsHeader()
        {
            Start();
            // Log opens a file named WiMax_*_*.log in the current directory, which is Folder.
            Button("Log").PerformClick();
            string log = Directory.GetFiles(Folder, "WiMax_*_*.log").Single();
            Send(Frame(WiMax.rspGetSerialNumber, Bytes("YF0042")));
            Pump(150);
            Button("Stop Log").PerformClick();
            byte[] bytes = File.ReadAllBytes(log);
            Assert.Equal("BVSYF ", System.Text.Encoding.ASCII.GetString(bytes, 3, 6));
            // The last 9 bytes are the record as logged: its id byte, a 2-byte length of 6, and
            // the six characters.
            Assert.Equal(Bytes((byte)WiMax.rspGetSerialNumber, (ushort)6, "YF0042"), bytes.Skip(bytes.Length - 9).ToArray());
            // The label shows the file name and a size that must equal the bytes read after Stop
            // Log.
            Assert.Contains(All<Label>(), l => l.Text == Path.GetFileName(log) + "  " + bytes.Length + " bytes");
            Assert.Equal("Log", Button("Log").Text);
        }

        [Fact]
        public void ClosingTurnsGpsOffGoesIdleAndClosesThePort()
        {
            Start();
            File.Delete(Device + ".sent");
            Form.Close();
            // Closing sends exactly these two frames, in this order, and nothing else.
            byte[] closing = Frame(0x09, 0).Concat(Frame(0x03, 0)).ToArray();
            Assert.Equal(closing, Sent());
            // With the port closed, asking for the battery level writes nothing more.
            WiMax.GetBatteryLevel();
            Assert.Equal(closing, Sent());
        }
    }
}
