/*
 * The main window builds four tab pages in its constructor, opens the analyzer link, and, only
 * when an analyzer answers, sends the startup commands. A 100 ms timer polls the port. Decoding
 * sets received flags in WiMax, and each tick consumes those flags to redraw the matching page.
 * Changing tabs switches the analyzer's mode. The settings buttons open a keypad, call a WiMax
 * setter and relabel the buttons from WiMax.SpecParms. Closing the form stops polling before the
 * last commands and the port close.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WiMax
{
	//
	// The main window: connects to the analyzer, polls the link and shows one page per view
	//
	public class MainForm : Form
	{
		Portal Port = new Portal();
		bool Connected = false;
		System.Windows.Forms.Timer Clock = new System.Windows.Forms.Timer();
		int Ticks = 0;
		Label lStatus = new Label();
		Label lLog = new Label();
		Bar BatteryBar;
		ColorButton bLog;
		TabControl Pages = new TabControl();
		//
		// Spectrum page
		//
		Grid SpecGrid;
		TraceControl Traces;
		/// <summary>
		/// One state per trace, indexed 0 to 2. Only trace 0 starts live.
		/// </summary>
		byte[] TraceState = new byte[] { TraceControl.STATE_LIVE, TraceControl.STATE_OFF, TraceControl.STATE_OFF };
		double[][] Avg = new double[3][];		// Running averages of the AVG traces
		/// <summary>
		/// Samples counted per bin, capped at WiMax.AvgParm. A null row makes ShowSpectrum allocate
		/// fresh arrays, which restarts that trace's average.
		/// </summary>
		int[][] AvgCount = new int[3][];
		/// <summary>
		/// The sweep start and length last drawn. A change in either resets the axes and all
		/// averages.
		/// </summary>
		uint SweepStart = 0, SweepBins = 0;
		ColorButton bCenter, bSpan, bStart, bStop, bResBW, bRefLevel, bTrigger, bTriggerLevel, bTriggerDelay;
		//
		// WiMax scan page
		//
		FrequencyScan Scan;
		PreambleControl Preambles;
		//
		// Single index page
		//
		Grid MpGrid;
		ColorButton bIndex;
		//
		// GPS page
		//
		GPS Gps;

		public MainForm()
		{
			this.Text = "WiMax Analyzer";
			this.ClientSize = new Size(1000, 700);
			this.BackColor = Color.Black;
			this.ForeColor = Color.White;
			this.FormClosing += new FormClosingEventHandler(this.MainForm_FormClosing);

			Pages.Dock = DockStyle.Fill;
			// Pages is added before the top panel, so it is docked after it and fills only the
			// space the panel leaves.
			Pages.Parent = this;
			Panel top = NewPanel(this, DockStyle.Top, 40);
			lStatus.Parent = top;
			lStatus.SetBounds(5, 10, 380, 24);
			BatteryBar = new Bar(top, Color.Green, Color.Black);
			BatteryBar.SetBounds(390, 5, 200, 30);
			bLog = NewButton(top, "Log", new EventHandler(this.bLog_Click));
			bLog.Dock = DockStyle.None;
			bLog.SetBounds(600, 5, 90, 30);
			lLog.Parent = top;
			lLog.SetBounds(700, 10, 300, 24);

			//
			// Spectrum: the sweep, its three traces and the settings
			//
			TabPage page = NewPage("Spectrum");
			SpecGrid = new Grid(page);
			SpecGrid.Dock = DockStyle.Fill;
			SpecGrid.DrawXLegend = true;
			SpecGrid.BottomLegendStr = "MHz";
			SpecGrid.LeftLegendStr = "dBm";
			SpecGrid.TurnMarkerOn();
			Panel right = NewPanel(page, DockStyle.Right, 150);
			// Buttons are made bottom-first because each new one docks at the top. Center ends up
			// at the top and Trigger Delay at the bottom.
			bTriggerDelay = NewButton(right, "", new EventHandler(this.bSetting_Click));
			bTriggerLevel = NewButton(right, "", new EventHandler(this.bSetting_Click));
			bTrigger = NewButton(right, "", new EventHandler(this.bTrigger_Click));
			bRefLevel = NewButton(right, "", new EventHandler(this.bSetting_Click));
			bResBW = NewButton(right, "", new EventHandler(this.bSetting_Click));
			bStop = NewButton(right, "", new EventHandler(this.bSetting_Click));
			bStart = NewButton(right, "", new EventHandler(this.bSetting_Click));
			bSpan = NewButton(right, "", new EventHandler(this.bSetting_Click));
			bCenter = NewButton(right, "", new EventHandler(this.bSetting_Click));
			Traces = new TraceControl(page);
			Traces.Dock = DockStyle.Bottom;
			Traces.Height = 160;
			Traces.SetMask(TraceState);
			Traces.Return += new TraceControl.ReturnEventHandler(this.Traces_Return);

			//
			// WiMax scan: the scan list and the preambles found
			//
			page = NewPage("WiMax Scan");
			Preambles = new PreambleControl(page, Color.Black);
			Preambles.Dock = DockStyle.Fill;
			Scan = new FrequencyScan(page, Color.Black);
			Scan.Dock = DockStyle.Top;
			Scan.Height = 80;
			Scan.Action += new FrequencyScan.ActionEventHandler(this.Scan_Action);
			Panel bottom = NewPanel(page, DockStyle.Bottom, 50);
			NewButton(bottom, "Clear List", new EventHandler(this.bClearList_Click));
			NewButton(bottom, "Add Frequency", new EventHandler(this.bAddFrequency_Click));
			NewButton(bottom, "Bandwidth", new EventHandler(this.bBandwidth_Click));
			// Side by side, Bandwidth on the left
			foreach (Control c in bottom.Controls)
			{
				c.Dock = DockStyle.Left;
				c.Width = 150;
			}

			//
			// Single index: multipath of one preamble
			//
			page = NewPage("Single Index");
			MpGrid = new Grid(page, Grid.GT_MULTIPATH);
			MpGrid.Dock = DockStyle.Fill;
			MpGrid.LeftLegendStr = "Magnitude";
			bIndex = NewButton(NewPanel(page, DockStyle.Right, 150), "", new EventHandler(this.bIndex_Click));

			page = NewPage("GPS");
			Gps = new GPS(page);
			Gps.Dock = DockStyle.Fill;

			Pages.SelectedIndexChanged += new EventHandler(this.Pages_SelectedIndexChanged);

			//
			// Connect to the analyzer and send it the saved settings
			//
			WiMax.SetPortalReference(ref Port);
			Connected = Port.Open();
			if (Connected)
			{
				WiMax.GetFirmwareVersion();
				WiMax.GetSerialNumber(ref Port);
				WiMax.GetBandData(ref Port);
				WiMax.SetGPSPower(1, ref Port);
				WiMax.InitializeScanData();
				WiMax.SetWiMaxParms();
				WiMax.SendFrequencyList();
				WiMax.GetFrequencyList();
				WiMax.SetMode(WiMax.SPECTRUM_MODE);
			}
			else
			{
				lStatus.Text = "No analyzer";
			}
			// This also runs with no analyzer, showing the defaults of SpecParms.
			ShowSettings();

			// The 100 ms period is what the tick counter in Clock_Tick relies on for its 10 s
			// battery interval.
			Clock.Interval = 100;
			Clock.Tick += new EventHandler(this.Clock_Tick);
			Clock.Enabled = true;
		}

		TabPage NewPage(string title)
		{
			TabPage page = new TabPage(title);
			page.BackColor = Color.Black;
			Pages.TabPages.Add(page);
			return page;
		}

		Panel NewPanel(Control parent, DockStyle dock, int size)
		{
			Panel p = new Panel();
			p.Parent = parent;
			p.Dock = dock;
			p.Width = size;
			p.Height = size;
			return p;
		}

		//
		// Buttons stack from the top of their panel: the last one made is the top one
		//
		ColorButton NewButton(Control parent, string text, EventHandler click)
		{
			ColorButton b = new ColorButton();
			b.Parent = parent;
			b.Dock = DockStyle.Top;
			b.Height = 50;
			b.ForeColor = Color.White;
			b.PushColor = Color.DarkGoldenrod;
			b.PopColor = Color.Olive;
			b.BackColor = b.PopColor;
			b.Type = 0;
			b.Text = text;
			b.Click += click;
			return b;
		}

		//
		// Opens the keypad; false when it is cancelled
		//
		bool Entry(string title, out double value)
		{
			NumericEntry ne = new NumericEntry();
			ne.Text = title;
			// The value is read even on cancel. Callers use it only when this returns true.
			bool ok = ne.ShowDialog(this) == DialogResult.OK;
			value = ne.GetDouble();
			ne.Dispose();
			return ok;
		}

		void ShowSettings()
		{
			SpectrumParms sp = WiMax.SpecParms;
			// Bins are 0.05 MHz. With StartBin 48000 and 2000 bins, Center shows 2450.00, Span
			// 100.00, Start 2400.00 and Stop 2500.00.
			bCenter.Text = "Center\n" + ((sp.StartBin + sp.NumberOfBins / 2.0) * 0.05).ToString("F2") + " MHz";
			bSpan.Text = "Span\n" + (sp.NumberOfBins * 0.05).ToString("F2") + " MHz";
			bStart.Text = "Start\n" + (sp.StartBin * 0.05).ToString("F2") + " MHz";
			bStop.Text = "Stop\n" + ((sp.StartBin + sp.NumberOfBins) * 0.05).ToString("F2") + " MHz";
			bResBW.Text = "RBW\n" + sp.ResBW + " kHz";
			bRefLevel.Text = "Ref Level\n" + sp.RefLevel + " dBm";
			bTrigger.Text = sp.Trigger ? "Trigger On" : "Trigger Off";
			bTriggerLevel.Text = "Trigger Level\n" + sp.TriggerPower + " dBm";
			bTriggerDelay.Text = "Trigger Delay\n" + sp.TriggerDelay;
			bIndex.Text = "Index\n" + WiMax.SingleIndex;
		}

		//
		// Center, Span, Start, Stop, RBW, Ref Level, Trigger Level and Trigger Delay
		//
		private void bSetting_Click(object sender, EventArgs e)
		{
			double v;
			// The keypad title is the first line of the button text, for example "Center" from
			// "Center\n2450.00 MHz".
			if (Entry(((Control)sender).Text.Split('\n')[0], out v))
			{
				// Of the buttons wired to this handler, only bTriggerDelay reaches the final else.
				if (sender == bCenter)
					WiMax.SetCenterFrequency(v);
				else if (sender == bSpan)
					WiMax.SetSpan(v);
				else if (sender == bStart)
					WiMax.SetStart(v);
				else if (sender == bStop)
					WiMax.SetStop(v);
				else if (sender == bResBW)
					WiMax.SetResBW((ushort)v);
				// The keypad has no minus: levels are typed as -dBm
				else if (sender == bRefLevel)
					WiMax.SetRefLvl((short)-v);
				else if (sender == bTriggerLevel)
					WiMax.SetTriggerLevel((short)-v);
				else
					WiMax.SetTriggerDelay((ushort)v);
			}
			// The labels are refreshed even on cancel, so they always match SpecParms.
			ShowSettings();
		}

		private void bTrigger_Click(object sender, EventArgs e)
		{
			if (WiMax.SpecParms.Trigger)
				WiMax.SetTriggerOff();
			else
				WiMax.SetTriggerOn();
			ShowSettings();
		}

		private void Traces_Return(object sender, TraceControl.ReturnEventArgs e)
		{
			for (int t = 0; t < 3; t++)
			{
				// States are compared before TraceState is overwritten, so a reset happens only on
				// entering a state.
				if (e.State[t] != TraceState[t])
				{
					// Entering peak clears the stored points so max-hold starts over. Entering
					// average nulls the count row so ShowSpectrum reallocates it.
					if (e.State[t] == TraceControl.STATE_PEAK)
						SpecGrid.InitializePoints(t);
					if (e.State[t] == TraceControl.STATE_AVERAGE)
						AvgCount[t] = null;
				}
				TraceState[t] = e.State[t];
				SpecGrid.SetDataVisibility(t, TraceState[t] != TraceControl.STATE_OFF);
			}
			SpecGrid.Display();
		}

		private void Pages_SelectedIndexChanged(object sender, EventArgs e)
		{
			// No command is sent for the GPS tab (index 3).
			switch (Pages.SelectedIndex)
			{
				case 0:
					WiMax.SetMode(WiMax.SPECTRUM_MODE);
					break;
				case 1:
					WiMax.SetProcessingMode(false, false, false);
					// The frequency list is sent and shown before the mode changes to WiMax.
					WiMax.SendFrequencyList();
					Scan.UpdateFrequencies();
					WiMax.SetMode(WiMax.WIMAX_MODE);
					break;
				case 2:
					WiMax.SetProcessingMode(true, true, false);
					// The stored index is re-sent, since it may have been set while another mode
					// ran.
					WiMax.SetSingleIndex(WiMax.SingleIndex);
					WiMax.SetMode(WiMax.SINGLE_INDEX_MODE);
					break;
			}
		}

		//
		// A frequency box locks the analyzer on its frequency
		//
		private void Scan_Action(object sender, FrequencyScan.ActionEventArgs e)
		{
			WiMax.QueueFrequency(e.Frequency);
			WiMax.SendSingleFrequency();
		}

		private void bBandwidth_Click(object sender, EventArgs e)
		{
			// The stored WiBw choice, or BW_10000 when nothing is stored, goes to the dialog. Its
			// Choice is saved whatever way the dialog closes, then the parameters are re-sent.
			Parms p = new Parms(Restore.Read("WiBw", (short)WiMax.BW_10000));
			p.ShowDialog(this);
			Save.Write("WiBw", (short)p.Choice);
			p.Dispose();
			WiMax.SetWiMaxParms();
		}

		//
		// Add Frequency and Clear List change the scan list, which is then sent, saved and shown
		//
		private void bAddFrequency_Click(object sender, EventArgs e)
		{
			double v;
			if (Entry("Add Frequency (MHz)", out v))
			{
				WiMax.AddFrequency(v);
				WiMax.SendFrequencyList();
				Scan.UpdateFrequencies();
			}
		}

		private void bClearList_Click(object sender, EventArgs e)
		{
			WiMax.ClearFrequencyList();
			WiMax.SendFrequencyList();
			Scan.UpdateFrequencies();
		}

		private void bIndex_Click(object sender, EventArgs e)
		{
			double v;
			// Only the upper bound is checked. (int) truncates, so 5.7 selects index 5.
			if (Entry("Preamble Index (0-113)", out v) && v <= 113)
			{
				WiMax.QueueIndex((int)v);
				WiMax.SetProcessingMode(true, true, false);
				WiMax.SetSingleIndex(WiMax.SingleIndex);
			}
			ShowSettings();
		}

		private void bLog_Click(object sender, EventArgs e)
		{
			if (Port.Log.Logging)
			{
				Port.Log.Close();
				bLog.Text = "Log";
			}
			else
			{
				// The yyyyMMdd_HHmmss stamp makes log names sort by start time.
				Port.Log.Open("WiMax_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".log");
				bLog.Text = "Stop Log";
			}
		}

		private void Clock_Tick(object sender, EventArgs e)
		{
			// Poll hands each complete record to WiMax, which sets the flags below. Each flag is
			// cleared before its page is drawn.
			Port.Poll();
			if (WiMax.SpectrumPktRcvd)
			{
				WiMax.SpectrumPktRcvd = false;
				ShowSpectrum();
			}
			if (WiMax.WiMaxPktRcvd)
			{
				WiMax.WiMaxPktRcvd = false;
				Scan.UpdateIndex();
			}
			if (WiMax.WiMaxDataRcvd)
			{
				WiMax.WiMaxDataRcvd = false;
				// Only the first PaCount preamble entries are valid. Commit then applies the
				// batch.
				for (int i = 0; i < WiMax.WiData.PaCount; i++)
					Preambles.SetValue(WiMax.WiData.Pa[i].index, WiMax.WiData.Pa[i].rssi);
				Preambles.Commit();
			}
			if (WiMax.SingleIndexPktRcvd)
			{
				WiMax.SingleIndexPktRcvd = false;
				ShowMultipath();
			}
			// GPS and battery displays are refreshed every tick, whether or not new data came.
			Gps.NewData(WiMax.ThisGPS);
			BatteryBar.Value = (short)Battery.Percent;
			BatteryBar.Text = "Battery " + Battery.Percent + "%";
			if (Connected)
				lStatus.Text = "Firmware " + WiMax.FirmwareVersion + "   Serial " + WiMax.SerialNumber;
			// The log label appears only once a log file name is set.
			if (Port.Log.FileName != "")
				lLog.Text = Port.Log.Name() + "  " + Port.Log.FileSize;
			// The battery level is asked at the first tick, then every 10 s
			if (Ticks++ % 100 == 0)
				WiMax.GetBatteryLevel();
		}

		//
		// Draws a spectrum packet: x is the bin of the sweep, y from the reference level down 100 dB
		//
		void ShowSpectrum()
		{
			SpectrumData sd = WiMax.SpecData;
			// A sweep under 2 bins is skipped. With 0 bins, SweepBins - 1 would wrap as uint.
			if (sd.TotalBins < 2)
				return;
			if (sd.StartBin != SweepStart || sd.TotalBins != SweepBins)
			{
				SweepStart = sd.StartBin;
				SweepBins = sd.TotalBins;
				SpecGrid.SetDataRangeX(0, SweepBins - 1);
				// The legend spans the bins in MHz. For example, start 48000 with 2000 bins gives
				// 2400 to 2500.
				SpecGrid.SetLegendRangeX(SweepStart * 0.05, (SweepStart + SweepBins) * 0.05);
				AvgCount = new int[3][];
			}
			// The grid shows 100 dB below the reference level, so -70 gives -70 down to -170.
			SpecGrid.SetDataRangeY(sd.RefLevel, sd.RefLevel - 100);
			for (int t = 0; t < 3; t++)
			{
				if (AvgCount[t] == null)
				{
					AvgCount[t] = new int[SweepBins];
					Avg[t] = new double[SweepBins];
				}
			}
			for (uint i = 0; i < sd.Length; i++)
			{
				// Position within the sweep. For example, FirstBin 48100, StartBin 48000, Stride 2
				// and i 3 give x = 106. Points at or past SweepBins end the packet.
				uint x = sd.FirstBin - sd.StartBin + i * sd.Stride;
				if (x >= SweepBins)
					break;
				for (int t = 0; t < 3; t++)
				{
					switch (TraceState[t])
					{
						case TraceControl.STATE_LIVE:
							SpecGrid.SetPoint(t, x, x, sd.rssi[i]);
							break;
						case TraceControl.STATE_PEAK:
							SpecGrid.SetPointMax(t, x, x, sd.rssi[i]);
							break;
						case TraceControl.STATE_AVERAGE:
							// A running mean until the count reaches AvgParm, then each sample
							// weighs 1/AvgParm. With AvgParm 4, an average of -80 and a sample of
							// -60 give -75.
							AvgCount[t][x] = Math.Min(AvgCount[t][x] + 1, WiMax.AvgParm);
							Avg[t][x] += (sd.rssi[i] - Avg[t][x]) / AvgCount[t][x];
							SpecGrid.SetPoint(t, x, x, (int)Math.Round(Avg[t][x]));
							break;
					}
				}
			}
			// The peak becomes a sweep position: 2450.00 / 0.05 = 49000, minus StartBin 48000,
			// gives 1000. A peak below the start is clamped to 0.
			SpecGrid.SetMarker((uint)Math.Max(0, Math.Round(sd.PeakFrequency / 0.05) - sd.StartBin));
			SpecGrid.SetMarkerY((short)sd.PeakRSSI);
			SpecGrid.SetTextLine(1, "Peak " + sd.PeakFrequency.ToString("F2") + " MHz  " + sd.PeakRSSI + " dBm");
			SpecGrid.Display();
		}

		//
		// Draws the magnitude of each multipath sample of a single-index packet
		//
		void ShowMultipath()
		{
			WiMaxData wd = WiMax.WiData;
			// Only a third of FFT_Size samples are drawn, for example 341 of 1024.
			uint n = (uint)(wd.FFT_Size / 3);
			if (n < 2)
				return;
			// The X range is reset only when the sample count changes.
			if (MpGrid.DataRight != n - 1)
				MpGrid.SetDataRangeX(0, n - 1);
			// Starting at 1 keeps the Y range from collapsing to 0..0 when all magnitudes are 0.
			double top = 1;
			for (int i = 0; i < n; i++)
				top = Math.Max(top, wd.Mp[i].Mag);
			// The top is rounded up, so a largest magnitude of 12.3 gives 13.
			MpGrid.SetDataRangeY((int)Math.Ceiling(top), 0);
			for (uint i = 0; i < n; i++)
				MpGrid.SetPoint(0, i, i, (int)Math.Round(wd.Mp[i].Mag));
			MpGrid.SetTextLine(1, "Index " + WiMax.CurrentPreamble);
			if (wd.PaCount > 0)
			{
				MpGrid.SetTextLine(2, "CINR " + wd.Pa[0].cinr.ToString("F1") + " dB");
				MpGrid.SetTextLine(3, "RSSI " + wd.Pa[0].rssi.ToString("F1") + " dBm");
			}
			MpGrid.Display();
		}

		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// The timer is stopped first so no Poll runs during shutdown. The GPS and idle
			// commands must go out before the port closes.
			Clock.Enabled = false;
			Port.Log.Close();
			WiMax.SetGPSPower(0, ref Port);
			WiMax.SetMode(WiMax.IDLE_MODE);
			Port.Close();
		}
	}
}
