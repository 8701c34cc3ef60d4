/*
 * Writes a binary log of records, each made of an id byte, a 16-bit length and that many data
 * bytes. Open creates the file and writes three opening records: a header (id 0) with device
 * identity and the RF band table, the reported frequency list, and the current preamble and list
 * index. Only after those does Logging become true. Later records go through Write, and Close ends
 * logging and releases the file.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace WiMax
{
    public class Log
    {
        public bool Logging = false;
        BinaryWriter LogFile;
        FileStream fs; 
        public string FileName = "";
        public string FileSize = "0 bytes";

        public Log()
        {
        }

        public void Open(string filename)
        {
            fs = new FileStream(filename, FileMode.Create);
            LogFile = new BinaryWriter(fs);
            this.FileName = filename;
            // Layout: 6 magic bytes, a fixed byte at 6, 6 serial bytes at 7, 16 firmware bytes at
            // 13, the band count at 29 and, from 31, a start/stop pair of 4-byte slots for each
            // band; 3 bands give 31 + 24 = 55 bytes.
            uint header_size = (uint)(31 + WiMax.Rf.CBands * 8);
            byte[] record = new byte[header_size];
            record[0] = (byte)'B';
            record[1] = (byte)'V';
            record[2] = (byte)'S';
            record[3] = (byte)'Y';
            record[4] = (byte)'F';
            record[5] = (byte)' ';
            record[6] = 0x01;
            int i;
            for (i = 0; i < 6; i++)
            {
                record[i + 7] = (byte)WiMax.chSerialNumber[i];
            }
            for (i = 0; i < 16; i++)
            {
                record[i + 13] = (byte)WiMax.chFirmwareVersion[i];
            }
            Toolbox.ToBytes(WiMax.Rf.CBands, ref record, 29);
            short ndx = 31;
            for (i = 0; i < WiMax.Rf.CBands; i++)
            {   
                Toolbox.ToBytes(WiMax.Rf.CBand[i].Start, ref record, ndx);
                ndx += 4;
                Toolbox.ToBytes(WiMax.Rf.CBand[i].Stop, ref record, ndx);
                ndx += 4;
            }
            Write(0, record, header_size);

            // One count byte, then a 4-byte slot for every possible entry, written in full
            // whatever the reported length.
            uint scan_size = (uint)(1 + 4 * WiMax.FREQUENCY_LIST_MAX);
            record = new byte[scan_size];
            ndx = 0;
            record[ndx++] = WiMax.ReportedFrequencyListLength;
            for (short j = 0; j < WiMax.FREQUENCY_LIST_MAX; j++)
            {
                Toolbox.ToBytes(WiMax.ReportedFrequencyList[j], ref record, ndx);
                ndx += 4;
            }
            Write(WiMax.rspGetWiFrequency, record, scan_size);

            // Reuses the scan buffer; only its first two bytes are written.
            record[0] = WiMax.CurrentPreamble;
            record[1] = WiMax.FrequencyListIndex;
            Write(WiMax.rspSetSingleIndex, record, 2);
            Logging = true;
        }

        public void Write(byte id, byte[] data, uint bytes)
        {
            LogFile.Write(id);
            LogFile.Write((UInt16)bytes);
            LogFile.Write(data, 0, (int)bytes);
            // Refreshed after each record from the stream length.
            FileSize = fs.Length.ToString() + " bytes";
        }

        public string Name()
        {
            // Returns the file name without its directory.
            FileInfo fi = new FileInfo(FileName);
            return fi.Name;
        }

        public void Close()
        {
            Logging = false;
            if (LogFile != null)
            {
                LogFile.Close();
            }
        }
    }
}
