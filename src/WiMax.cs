/*
 * Keeps the shared state for a connected scanner unit and converts between that state and the byte
 * packets sent over a Portal. Each outgoing command is a buffer that starts with a command byte,
 * followed by its fields, and is handed to Port.Write or to a Portal passed by ref. ProcessRecord
 * routes each incoming record by its response ID to a Store method, which parses the payload into
 * the static fields or into SpecData, WiData, ThisGPS, Rf and Battery. Scan settings and the scan
 * frequency list are written through Save and read back through Restore. SetPortalReference must
 * run before GetFirmwareVersion or GetBatteryLevel, which write to Port without checking for null.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;

namespace WiMax
{
	static class WiMax
	{
		//
		// Host command packet IDs
		//
		public const int cmdGetFirmwareVersion = 0x01;
		/// <summary>
		/// Command IDs are single bytes written at offset 0 of every outgoing packet.
		/// </summary>
		public const int cmdGetSerialNumber = 0x02;
		public const int cmdSetMode = 0x03;
		public const int cmdSetFrequency = 0x04;
		public const int cmdGetFrequency = 0x05;
		public const int cmdSetScanData = 0x06;
		public const int cmdGetBandData = 0x07;
		public const int cmdSetGPSPower = 0x09;
		public const int cmdGetBatteryLevel = 0x0a;
		public const int cmdSetProcessingFlags = 0x0c;
		public const int cmdSetSingleIndex = 0x0d;
		public const int cmdSetWiFrequency = 0x0e;
		public const int cmdGetWiFrequency = 0x0f;
		public const int cmdSetWiParms = 0x20;

		//
		// Port Command/Response Codes
		//
		public const int rspGetFirmwareVersion = 0x01;
		/// <summary>
		/// Response IDs are matched against the id argument of ProcessRecord; several share a value
		/// with the command they answer.
		/// </summary>
		public const int rspGetSerialNumber = 0x02;
		public const int rspSetMode = 0x03;
		public const int rspSetFrequency = 0x04;
		public const int rspSetScanData = 0x06;
		public const int rspGetBandData = 0x07;
		public const int rspSetGPSPower = 0x09;
		public const int rspGetBatteryLevel = 0x0a;
		public const int rspSetProcessingFlags = 0x0c;
		public const int rspSetSingleIndex = 0x0d;
		public const int rspSetWiFrequency = 0x0e;
		public const int rspGetWiFrequency = 0x0f;
		public const int rspGPSData = 0x10;			// Packet includes GPS geocoords and timestamp
		public const int rspSpectrumData = 0x13;
		public const int rspWiMaxData = 0x16;		// Packet includes energy and CINRdB data.
		public const int rspSingleIndexData = 0x17;
        public const int rspSetWiParms = 0x20;
		public const int rspWiFrequencyChanged = 0x21;
		public const int rspNewGPSData = 0x30;		// Uses new data format


		//
		// WiMax Port Modes
		//
		public const byte IDLE_MODE = 0;
		public const byte SPECTRUM_MODE = 3;
		public const byte WIMAX_MODE = 5;
		public const byte SINGLE_INDEX_MODE = 6;

		//
		// Bandwidth selection codes for spectrum processing
		// and scan processing
		//
		public const byte BW_3500 = 4;
		/// <summary>
		/// Bandwidth codes are not in size order, and SetWiMaxParms maps each code to its FFT size
		/// in the switch there.
		/// </summary>
		public const byte BW_5000 = 1;
		public const byte BW_7000 = 3;
		public const byte BW_8750 = 5;
		public const byte BW_10000 = 2;
		//
		// FFT selection codes for spectrum processing and
		// preamble scan processing
		//
		public const ushort FFT_3500 = 512;
		public const ushort FFT_5000 = 512;
		public const ushort FFT_7000 = 1024;
		public const ushort FFT_8750 = 1024;
		public const ushort FFT_10000 = 1024;
		//
		//
        public static byte SingleIndex = 0;
		/// <summary>
		/// Sizes Noise and Interval, which are indexed by CurrentChannel.
		/// </summary>
		const int NOISE_ARRAY_MAX = 200;				// Max number of noise entries
		public static int AvgParm = 25;
		/// <summary>
		/// AddFrequency caps FrequencyList at this many entries, even though the array holds 50.
		/// </summary>
		public const int FREQUENCY_LIST_MAX = 16;
		public const int MAX_FREQUENCIES = FREQUENCY_LIST_MAX;
		//
		public static bool ClearWatermark = false;		// Sorry about this, but it's a quickie

		//
		// Public reference to global port connection object
		//
		public static void SetPortalReference(ref Portal p)
		{
			// Later sends that go through Port use this object; until it is set, the sends that
			// check for null skip the write.
			Port = p;
		}
		//
		public static bool GPSError = false;
		public static bool ChannelListFlipped = false;		
		//
		// Public Data Items
		//
		public static string FirmwareVersion = "Not Acquired";
		public static char[] chFirmwareVersion = new char[16];
        public static string SerialNumber = "Not Acquired";
		public static char[] chSerialNumber = new char[6];
		public static string MACString = "";
        public static bool Closing = false;				// Process	is shutting down everything
        public static bool GPSPowerIsOff = false;
		public static SpectrumData SpecData = new SpectrumData();	// Store and parse spectrum packets
		public static SpectrumParms SpecParms = new SpectrumParms();
		public static WiMaxData WiData = new WiMaxData();		// Store and parse WiMax sensing results
		public static GPSData ThisGPS = new GPSData();			// Store and parse GPS position and timestamp data
		/// <summary>
		/// These parser objects are created once and reloaded in place by each matching packet, so
		/// readers always see the latest packet.
		/// </summary>
		public static RF Rf = new RF();


		//
		// Port Communciation Pointer (reference to portal class)
		//
		public static Portal Port = null;                  // Reference to communications port, but may not be valid in the Unit version of DeSE
		public static bool TriggerOn = false;
		public static bool TriggerWaiting = false;
        //
        // Spectrum Channel Averaging Functions
        //
        public static ushort CurrentChannel = 0;
        public static bool ItsAlive = false;
        /// <summary>
        /// Holds one noise value and interval per channel index; InitializeNoiseData zeroes both on
        /// every mode change.
        /// </summary>
        public static short[] Noise = new short[NOISE_ARRAY_MAX];
        public static uint[] Interval = new uint[NOISE_ARRAY_MAX];
        //
        // Channel Select Support Routines
        //
		public static bool FrequencyListUpdated = false;		// Maintains data on whether the current Frequency list
																// has been downloaded to the DeSE unit.
		
		public static bool FrequencyListAccess = true;
		/// <summary>
		/// Only the first FrequencyListLength entries of FrequencyList are meaningful, and
		/// ClearFrequencyList empties the list by resetting this count alone.
		/// </summary>
		public static byte	FrequencyListLength = 0;				// Length of FrequencyList[] array
		public static byte	FrequencyListIndex = 0;				// Index of CurrentFrequency in FrequencyList[] array
		public static uint[]	FrequencyList = new uint[50];		// Up to 50 selectable frequencies
		/// <summary>
		/// Frequencies are stored as integer steps, so 49800 corresponds to 2490.0 under the
		/// division in QueueFrequency(double).
		/// </summary>
		public static uint SingleFrequency = 49800;			// WiMax Frequency selected by user
		public static uint	CurrentFrequency = 49800;			// WiMax Frequency selected by user
        public static byte  CurrentPreamble = 0;
        public static bool SearchInProgress = false;
		/// <summary>
		/// Filled from the unit's own report by StoreFrequencyList and kept apart from the list
		/// this program sends.
		/// </summary>
		public static byte ReportedFrequencyListLength = 0;
		public static uint[] ReportedFrequencyList = new uint[50];
		//
		// WiMax commands
		//
		public static byte Bandwidth = 10;					// Selects bandwidth parameter for DeSE scanner
		public static ushort FFT = 1024;						// Selects FFT size for DESE scanner (FFT frequency resolution)
		//
		// WiMobility System parameters.
		//
		public static string Unit_MAC = "";		// DeSE Unit_MAC Address
		public static string IP_Address = "";
		public static ushort TcpPort = 0;
		public static string ConnectionDate = "";
		public static string ConnectionTime = "";
		//
		// Packet receipt confirmation.
		// Used by main form periodic call to StatusUpdate() to
		// kick off the port reset process.
		//
		public static bool PacketReceived = false;
		//
		// Frequency Color Declarations
		//
    	public static Color[] FrequencyColor = new Color[] {	Color.Blue, Color.Green, Color.Red, Color.DarkGoldenrod, 
		        					Color.Navy, Color.DarkSalmon, Color.DarkOrange, Color.DarkOrchid,
	        						Color.DarkBlue, Color.DarkGreen, Color.DarkRed, Color.Brown, 
    								Color.SkyBlue, Color.SeaGreen, Color.Purple, Color.BurlyWood};
    //
    // WiMax Routines
    //
    //
    // Receipt Packet Sequencing
    // (Use these with DataReceivedAckPkt)
    //
    public static byte CurrentMode = 0x00;
	/// <summary>
	/// ProcessRecord sets these flags to true as packets arrive; none of the code here sets them
	/// back to false.
	/// </summary>
	public static bool SpectrumPktRcvd = false;
	public static bool WiMaxPktRcvd = false;
	public static bool WiMaxDataRcvd = false;
	public static bool SingleIndexPktRcvd = false;
    //
    // End of Receipt Packet Sequencing
    //
    //
    // Signaling Synchronization Events
    //
	public static ManualResetEvent WiFreqChgEvent = new ManualResetEvent(false);
	public static ManualResetEvent WiDataEvent = new ManualResetEvent(false);
	//
    //
     public static short ProcessRecord(int id, byte[] data, uint bytes)
    {
		//
          	PacketReceived = true;
		//
        switch (id)
        {
            case rspGetFirmwareVersion:
                StoreFirmwareVersion(data, bytes);
                ItsAlive = true;
                break;
            case rspGetSerialNumber:
                StoreSerialNumber(data, bytes);
                break;
            case rspSetMode:
                // The first payload byte is taken as the mode the unit switched to, and the noise
                // history is cleared so no values carry over from the old mode.
                CurrentMode = data[0];
                InitializeNoiseData();
                break;
            case rspSetFrequency:
                StoreCurrentFrequency(data, bytes);
                break;
            case rspSpectrumData:
                SpectrumPktRcvd = true;
                StoreSpectrumData(data, bytes);
                break;
            case rspGetBandData:
                StoreBandData(data, bytes);
                break;
            case rspGetBatteryLevel:
                StoreBatteryLevel(data, bytes);
                break;
            case rspSetGPSPower:
				// A zero status byte marks a GPS error and any other value clears it.
				if (data[0] == 0)
                {
                    GPSError = true;
                }
                else
                {
                    GPSError = false;
                }
                break;
            case rspGPSData:
                StoreGPSData(data, bytes);
                break;
            case rspNewGPSData:
                StoreNewGPSData(data, bytes);
                break;
            case rspWiMaxData:
                WiMaxPktRcvd = true;
                WiMaxDataRcvd = true;
                StoreWiMaxData(data, bytes);
                // The data is stored before the check, so a woken waiter finds WiData already
                // loaded; the event fires only when the unit is on the queued single frequency and
                // PaCount is positive.
                if (CurrentFrequency == SingleFrequency && WiData.PaCount > 0)      // Signal available only in realtime plot mode
                {
                    WiDataEvent.Set();
                }
                break;
            case rspGetWiFrequency:
                StoreFrequencyList(data, bytes);
                break;
			case rspSetSingleIndex:
				StoreSetSingleIndexData(data, bytes);
				break;
            case rspSingleIndexData:
                SingleIndexPktRcvd = true;
                // Single-index results share the WiMax parser, and only the receipt flag tells
                // them apart.
                StoreWiMaxData(data, bytes);
                break;
			case rspWiFrequencyChanged:
				WiMaxPktRcvd = true;
				WiFreqChgEvent.Set();
				StoreWiMaxFrequency(data, bytes);
				break;
			default:
				break;		
        }
		//
        return 0;
    }
	public static void InitializeNoiseData()
	{
		// Loops over all NOISE_ARRAY_MAX slots, not only the channels used so far.
		for (int i = 0; i < NOISE_ARRAY_MAX; i++)
		{
			Noise[i] = 0;
			Interval[i] = 0;
		}
	}

	public static void GetFirmwareVersion()
	{
		byte[] b = new byte[1];
		b[0] = cmdGetFirmwareVersion;
		//
		Port.Write(b, 1);
	}
	/// <summary>
	/// Writes to the Portal passed in, not to the shared Port field.
	/// </summary>
	public static void GetSerialNumber(ref Portal p)
	{
		byte[] b = new byte[1];
		b[0] = cmdGetSerialNumber;
		//
		p.Write(b, 1);
	}
	public static void GetBandData(ref Portal p)
	{
		byte[] b = new byte[1];
		b[0] = cmdGetBandData;
		//
        p.Write(b, 1);
    }
	public static void GetBatteryLevel()
	{
		byte[] b = new byte[1];
		b[0] = cmdGetBatteryLevel;
		//
		Port.Write(b, 1);
	}
	public static void SetGPSPower(byte power_on, ref Portal p)
	{
		byte[] b = new byte[2] { cmdSetGPSPower, power_on };
		//
        if (power_on == 0)
        {
            Closing = true;
        }
		p.Write(b, 2);
	}

	public static void SetMode(byte mode)
	{
		byte[] b = new byte[2] { cmdSetMode, mode };
		//
        if (Port != null)
		    Port.Write(b, 2);
	}
	public static void SetSingleIndex(byte index)
	{
		// The packet is the command byte, the preamble index and a trailing zero byte.
		byte[] b = new byte[3] { cmdSetSingleIndex, index, 0 };
		//
        if (Port != null)
        {
            Port.Write(b, 3);
        }
        // Local state is updated even when Port is null and nothing is sent.
        FrequencyListIndex = 0;
        CurrentPreamble = index;
	}
	/// <summary>
	/// Each trigger setter changes SpecParms and then resends the whole scan packet through
	/// SetScanData, which also saves it.
	/// </summary>
	public static void SetTriggerOn()
	{
		SpecParms.SetTriggerOn();
		TriggerOn = true;
		// TriggerWaiting stays true until a spectrum packet carrying trigger data clears it in
		// StoreSpectrumData.
		TriggerWaiting = true;
		SetScanData();
	}
	public static void SetTriggerOff()
	{
		SpecParms.SetTriggerOff();
		TriggerOn = false;
		TriggerWaiting = false;
		SetScanData();
	}
	public static void SetTriggerLevel(short level)
	{
		SpecParms.SetTriggerValue(level);
		SetScanData();
	}
	public static void SetTriggerDelay(ushort delay)
	{
		SpecParms.SetTriggerDelay(delay);
		SetScanData();
	}
    public static void QueueFrequency(uint frequency)
    {
        // Only records the frequency; SendSingleFrequency does the sending.
        SingleFrequency = frequency;
    }
    public static void QueueFrequency(double frequency)
    {
        // Converts MHz to 0.05 MHz steps, rounded to the nearest step, so 2490.0 becomes 49800
        // and 2300.1 becomes 46002.
        SingleFrequency = (uint)Math.Round(frequency / 0.05);
    }
    public static void QueueIndex(int index)
    {
        SingleIndex = (byte) index;
    }
	public static void SetProcessingMode(bool multipath, bool ind_cinr, bool preamble_map)
	{
		// Byte 1 is a bit mask, for example multipath and preamble_map give 0x01 | 0x04 = 0x05;
		// byte 2 is always 0.
		byte[] b = new byte[3] { cmdSetProcessingFlags, 0, 0 };
		//
		if (multipath)
		{
			b[1] |= 0x01;
		}
		if (ind_cinr)
		{
			b[1] |= 0x02;
		}
		if (preamble_map)
		{
			b[1] |= 0x04;
		}
		if (Port != null)
		    Port.Write(b, 3);
	}
	public static void SetWiMaxParms()
	{
		// The stored bandwidth code defaults to BW_10000 (2); a code that matches no case leaves
		// FFT at FFT_10000.
		Bandwidth = (byte) Restore.Read("WiBw", (short)BW_10000);
		FFT = FFT_10000;
		switch (Bandwidth)
		{
			case BW_3500:
				FFT = FFT_3500;
				break;
			case BW_5000:
				FFT = FFT_5000;
				break;
			case BW_7000:
				FFT = FFT_7000;
				break;
			case BW_8750:
				FFT = FFT_8750;
				break;
			case BW_10000:
				FFT = FFT_10000;
				break;
		};
		//
		SetWiMaxParms(Bandwidth, FFT);
	}
	public static void SetWiMaxParms(byte bandwidth, ushort fft)
	{
		// The layout is the command byte, the bandwidth code, and the FFT size written by
		// Toolbox.ToBytes from offset 2.
		byte[] b = new byte[4];
		//
		b[0] = cmdSetWiParms;
		b[1] = bandwidth;
        //
		Toolbox.ToBytes(fft, ref b, 2);
		//
        if (Port != null)
		    Port.Write(b, 4);
	}
	public static void ClearFrequencyList()
	{
		FrequencyListLength = 0;
	}
	public static int AddFrequency(double frequency)
	{
		// Once 16 entries are present, further adds are refused with -1 and the list is left
		// unchanged.
		if (FrequencyListLength == FREQUENCY_LIST_MAX)
		{
			return -1;
		}
		// Converts MHz to steps by multiplying by 20, for example 2490 becomes 49800; the cast
		// truncates, while QueueFrequency(double) rounds.
		uint freq = (uint)(frequency  * 20.0);
		FrequencyList[FrequencyListLength] = freq;
		FrequencyListLength++;
		return 0;
	}
	public static void SendFrequencyList()
	{
        int num_scan_freqs;
        int i;

		// The list is rebuilt from storage only on the first call; later calls resend whatever
		// FrequencyList holds.
		if (!FrequencyListUpdated)		// Only download frequencies once per program execution.
		{
			ClearFrequencyList();
            // Stored entries are step values, so each one is scaled by 0.05 back to MHz before
            // AddFrequency multiplies it by 20 again; entries past 16 are dropped by AddFrequency.
            num_scan_freqs = RetrieveScanListCountRegistry();
            if (num_scan_freqs > 0)     // If ScanListCount is valid...
            {
                for (i = 0; i < num_scan_freqs; i++)  // then grab the entries
                {
                    AddFrequency(RetrieveScanListRegistry(i) * 0.05);
                }
            }
            else
            {
			    // With no stored count, a single default of 2490 MHz, which is 49800 steps, is
			    // used.
			    AddFrequency(2490);		// Initialize on PE46012B, but update to
                                        // reflect other possibilities
            }
			FrequencyListUpdated = true;
		}
		//
		short ptr = 0;
		// The layout is the command byte, the count byte, then 4 bytes per frequency from offset
		// 2, so the 16-entry maximum needs 66 of the 512 bytes.
		byte[] b = new byte[512];
		//
		b[ptr++] = cmdSetWiFrequency;
		b[ptr++] = FrequencyListLength;
		for (int freq_idx = 0; freq_idx < FrequencyListLength; freq_idx++)
		{
			Toolbox.ToBytes(FrequencyList[freq_idx], ref b, ptr);
			ptr += 4;
            // Every send writes each entry and the count back to storage, so the next run reloads
            // the list that was last sent.
            UpdateScanListRegistry(freq_idx, (int) FrequencyList[freq_idx]);
		}
        UpdateScanListCountRegistry(FrequencyListLength);
		//
        if (Port != null)
		    Port.Write(b, (uint)ptr);
	}
    public static void SendSingleFrequency()
    {
        short ptr = 0;
        byte[] b = new byte[16];
        //
        b[ptr++] = cmdSetWiFrequency;
        // The count byte is fixed at 1, which reuses the list command to send only
        // SingleFrequency.
        b[ptr++] = 1;
        Toolbox.ToBytes(SingleFrequency, ref b, ptr);
        ptr += 4;
        //
        if (Port != null)
            Port.Write(b, (uint)ptr);
    }
	public static void GetFrequencyList()
	{
		byte[] b = new byte[2];
		// Only the command byte is sent, even though the buffer is 2 bytes long.
		b[0] = cmdGetWiFrequency;
		//
        if (Port != null)
		    Port.Write(b, 1);
	}

    private static void UpdateScanListCountRegistry(int value)
    {
        
        // Each storage helper opens the store, reads or writes a single key and closes it; when
        // Open returns nonzero, writes are skipped and reads return the fallback.
        if (Save.Open() == 0)
        {
            string entry = "ScanListCount";
            Save.Value(entry, value);
            Save.Close();
        }
        
    }
    private static int RetrieveScanListCountRegistry()
    {
        int result = 0;
        //
        if (Restore.Open() == 0)
        {
            string entry = "ScanListCount";
            result = Restore.Value(entry, 0);
            Restore.Close();
        }
        //
        return result;
    }

    private static void UpdateScanListRegistry(int index, int value)
    {
        if (Save.Open() == 0)
        {
            // Keys are numbered from zero: ScanList0, ScanList1 and so on.
            string entry = "ScanList" + index.ToString();
            Save.Value(entry, value);
            Save.Close();
        }
    }
    private static int RetrieveScanListRegistry(int index)
    {
        int result = 0;
        //
        if (Restore.Open() == 0)
        {
            string entry = "ScanList" + index.ToString();
            result = Restore.Value(entry, 0);
            Restore.Close();
        }
        //
        return result;
    }
    private static void UpdateAHScanListRegistry(int index, int state)
    {
        if (Save.Open() == 0)
        {
            string entry = "AHScanList" + index.ToString();
            Save.Value(entry, state);
            Save.Close();
        }
    }
    private static void UpdateBGScanListRegistry(int index, int state)
    {
        if (Save.Open() == 0)
        {
            string entry = "BGScanList" + index.ToString();
            Save.Value(entry, state);
            Save.Close();
        }
    }
    private static int RetrieveAHScanListRegistry(int index)
    {
        int result = 0;
        //
        if (Restore.Open() == 0)
        {
            string entry = "AHScanList" + index.ToString();
            result = Restore.Value(entry, 0);
            Restore.Close();
        }
        //
        return result;
    }
    private static int RetrieveBGScanListRegistry(int index)
    {
        int result = 1;     // Range is -1, 0, 1. Default 1 for 2.4GHz

        if (Restore.Open() == 0)
        {
            string entry = "BGScanList" + index.ToString();
            result = Restore.Value(entry, 1);
            Restore.Close();
        }
        //
        return result;
    }
    /// <summary>
    /// Divides the step by 5, then maps the result to a channel number, for example 12060 gives
    /// 2412 and channel 1, 12420 gives 2484 and channel 14, and 25900 gives 5180 and channel 36.
    /// </summary>
    public static ushort StepToChannel(uint s)
    {
		ushort retval;
        uint value = s / 5;
        //
        if (value < 3000)
        {
            if (value == 2484)
            {
                retval = 14;
            }
            else
            {
                retval = (ushort)((value - 2407) / 5);
            }
        }
        else
        {
            if (value >= 5000)
            {
                retval = (ushort)((value - 5000) / 5);
            }
            else
            {
                // Values from 3000 up to 4999 have no mapping here and return channel 1.
                retval = 1;
            }
        }
        //
		return retval;
    }
    /// <summary>
    /// This is the inverse of the lower branch of StepToChannel, for example channel 1 gives 2412 *
    /// 5 = 12060, and channels 14 and above give 12420.
    /// </summary>
    private static uint BG_ToStep(int channel)
    {
        uint retval;
        //
        if (channel < 14)
        {
            retval = (uint)(((2412 + (channel - 1) * 5)) * 5);
        }
        else
        {
            retval = 12420;  // Channel 14
        }
        //
        return retval;
    }
    /// <summary>
    /// This is the inverse of the upper branch of StepToChannel, for example channel 36 gives (5000
    /// + 180) * 5 = 25900.
    /// </summary>
    private static uint AH_ToStep(int channel)
    {
        return (uint)((5000 + (channel * 5)) * 5);
    }
	//
	// WiMax link functions
	//
	public static void InitializeScanData()
	{
        // The second argument of each Value call is the default used for its key; if Open fails,
        // SpecParms keeps its current values but is still sent below.
        if (Restore.Open() == 0)
        {
			SpecParms.TriggerPower = Restore.Value("ScanData_TrigPower", (short)(-80));
			SpecParms.TriggerDelay = Restore.Value("ScanData_TrigDelay", (ushort)0);
			SpecParms.RefLevel = Restore.Value("ScanData_RefLevel", (short)(-70));
			SpecParms.Ranges = (byte) Restore.Value("ScanData_Ranges", 1);
			SpecParms.StartBin = (uint)Restore.Value("ScanData_StartBin", 48000);
			SpecParms.NumberOfBins = (uint)Restore.Value("ScanData_NumberOfBins", 2000);
			SpecParms.Flags = Restore.Value("ScanData_Flags", (ushort)0);
			short trigger = Restore.Value("ScanData_Trigger", (short)0);
			// A trigger is stored as the number 1 or 0 by SetScanData and read back here as a
			// bool.
			if (trigger != 0)
			{
				SpecParms.Trigger = true;
			}
			else
			{
				SpecParms.Trigger = false;
			}
            // Stride is always 1 and is not read from storage, even though SetScanData saves it.
            SpecParms.Stride = 1;
            SpecParms.Samples = Restore.Value("ScanData_Samples", (ushort)800);
			SpecParms.ResBW = Restore.Value("ScanData_ResBW", (ushort)100);
            Restore.Close();
        }
		//
		SetScanData();
	}
	public static void SetScanData()
	{
		byte[] b = new byte[32];
		//
		int i = SpecParms.CreatePacket(ref b, 1);
		b[0] = cmdSetScanData;
        if (Port != null)
        {
            Port.Write(b, (uint) (i + 1));
        }
            // The settings are saved whether or not a Port exists, so changes made while
            // disconnected still persist.
            if (Save.Open() == 0)
            {
                Save.Value("ScanData_Flags", SpecParms.Flags);
                Save.Value("ScanData_TrigPower", SpecParms.TriggerPower);
                Save.Value("ScanData_TrigDelay", SpecParms.TriggerDelay);
				if (SpecParms.Trigger)
				{
				    Save.Value("ScanData_Trigger", 1);
				}
				else
				{
				    Save.Value("ScanData_Trigger", 0);
				}
                Save.Value("ScanData_RefLevel", SpecParms.RefLevel);
                Save.Value("ScanData_Ranges", (short) SpecParms.Ranges);
				Save.Value("ScanData_StartBin", (int)SpecParms.StartBin);
				Save.Value("ScanData_NumberOfBins", (int)SpecParms.NumberOfBins);
				Save.Value("ScanData_Stride", 1);
                Save.Value("ScanData_Samples", SpecParms.Samples);
                Save.Value("ScanData_ResBW", SpecParms.ResBW);
                Save.Close();
            }
	}
	/// <summary>
	/// Each of these setters forwards to SpecParms, resends and saves through SetScanData, and
	/// always returns 0.
	/// </summary>
	public static double SetCenterFrequency(double frequency)
	{
		SpecParms.SetCenterFrequency(frequency);
		SetScanData();
		return 0;
	}
	public static double SetSpan(double frequency)
	{
		SpecParms.SetSpan(frequency);
		SetScanData();
		return 0;
	}
	public static double SetStart(double frequency)
	{
		SpecParms.SetStart(frequency);
		SetScanData();
		return 0;
	}
	public static double SetStop(double frequency)
	{
		SpecParms.SetStop(frequency);
		SetScanData();
		return 0;
	}
	public static int SetResBW(ushort resbw)
	{
		SpecParms.SetResBW(resbw);
		SetScanData();
		return 0;
	}
	public static int SetRefLvl(short reflvl)
	{
		SpecParms.SetRefLvl(reflvl);
		SetScanData();
		return 0;
	}
	private static void StoreFirmwareVersion(byte[] data, uint length)
	{
		// Decodes length bytes as ASCII, then copies exactly 16 chars into chFirmwareVersion,
		// padding with '\0' when shorter and cutting off when longer.
		FirmwareVersion = System.Text.Encoding.ASCII.GetString(data, 0, (int) length);
		FirmwareVersion.PadRight(chFirmwareVersion.Length, '\0').CopyTo(0, chFirmwareVersion, 0, chFirmwareVersion.Length);
    }
	
	private static void StoreSerialNumber(byte[] data, uint length)
	{
		// Always decodes exactly 6 bytes, whatever length says.
		SerialNumber = System.Text.Encoding.ASCII.GetString(data, 0, 6);
		SerialNumber.CopyTo(0, chSerialNumber, 0, chSerialNumber.Length);
	}
	private static void StoreCurrentFrequency(byte[] data, uint length)
	{
		// The payload starts with a 32-bit step value, which is turned into CurrentChannel to
		// choose the Noise and Interval slot.
		uint freq_step = System.BitConverter.ToUInt32(data, 0);
		CurrentChannel = StepToChannel(freq_step);
		System.Diagnostics.Debug.WriteLine(freq_step.ToString());

	}
	private static void StoreSpectrumData(byte[] data, uint length)
	{
        SpecData.Load(data, length);
		if (SpecData.TriggerData)
		{
			TriggerWaiting = false;
        }
	}
	private static void StoreSetSingleIndexData(byte[] data, uint length)
	{
		CurrentPreamble = data[0];
		FrequencyListIndex = data[1];

	}
	private static void StoreWiMaxData(byte[] data, uint length)
	{
		WiData.Load(data, length);
	}
	private static void StoreWiMaxFrequency(byte[] data, uint length)
	{
		//
		// Leave FrequencyListUpdate if this ever gets involved
		// with more than the frequency marker updates.
		//
		CurrentFrequency = System.BitConverter.ToUInt32(data, 0);
		// The loop does not stop early, so the last matching entry sets the index; if nothing
		// matches, FrequencyListIndex keeps its old value.
		for (byte freqidx = 0; freqidx < FrequencyListLength; freqidx++)
		{
			if (FrequencyList[freqidx] == CurrentFrequency)
			{
				FrequencyListIndex = freqidx;
			}
		}
	}
	private static void StoreFrequencyList(byte[] data, uint length)
	{
			// The count is limited by the count byte, by the 50-slot array and by the bytes
			// actually present; for example, length 9 with data[0] = 3 gives min(3, 50, 8 / 4) = 2
			// entries, read at offsets 1 and 5.
			int available = (int)Math.Min((long)length, (long)data.Length);
			if (available < 1)
			{
				ReportedFrequencyListLength = 0;
				return;
			}
			int count = Math.Min((int)data[0], ReportedFrequencyList.Length);
			count = Math.Min(count, (available - 1) / 4);
			ReportedFrequencyListLength = (byte)count;
			int pkt_ptr = 1;
			for (byte freqidx = 0; freqidx < ReportedFrequencyListLength; freqidx++)
			{
				ReportedFrequencyList[freqidx] = System.BitConverter.ToUInt32 (data, pkt_ptr);
				pkt_ptr += 4;
            }
	}
	private static void DebugWiMaxData(byte[] data, uint length)
	{
		WiData.DebugLoad(data, length);
	}
	private static void StoreBatteryLevel(byte[] data, uint length)
	{
		// The layout is flags at byte 0, then 16-bit fields at offsets 1, 3 and 5 for percent,
		// battery voltage and supply voltage.
		Battery.Flags = data[0];
		Battery.Percent = System.BitConverter.ToUInt16(data, 1);
		Battery.BatteryVoltage = System.BitConverter.ToUInt16(data, 3);
		Battery.LoadSupplyVoltage(System.BitConverter.ToUInt16(data, 5));
        // On a low battery the port is closed before the two modal message boxes, so no more
        // commands can be sent while they are shown.
        if (Battery.Low)
        {
            Port.Close();
            MessageBox.Show("WiMax Battery Low, Hardware Shut Down!");
            MessageBox.Show("Restart application after charging battery or connecting A/C power source.");
        }
	}
	private static void StoreBandData(byte[] data, uint length)
	{
		Rf.Load(data, length);
		// Band data is parsed into Rf and then handed to SpecParms, so spectrum settings follow
		// the reported RF bands.
		SpecParms.LoadRf(ref Rf);
	}
	private static void StoreGPSData(byte[] data, uint length)
	{
		ThisGPS.Load(data, length);
	}
	//
	// This loader is used for the new GPS data format (2012) which
	// includes key satellite readiness numbers including signal
	// strength and support per constellation.
	//
	private static void StoreNewGPSData(byte[] data, uint length)
	{
		ThisGPS.LoadNew(data, length);
	}
	private static short StoreSNRData(byte[] data, uint length)
	{
        // The raw value is divided by 16 with integer division, which truncates toward zero, for
        // example -1361 gives -85; the interval is the 32-bit value at offset 2.
        short snr = (short)(System.BitConverter.ToInt16(data, 0) / 16);

		// The values are written to the slot for the channel last reported through
		// rspSetFrequency.
		Noise[CurrentChannel] = snr;
		Interval[CurrentChannel] = System.BitConverter.ToUInt32(data, 2);

		return 0;
	}
}
}
