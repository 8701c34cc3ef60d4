/*
 * Holds the latest values decoded from a binary measurement buffer: up to ten detected preambles,
 * an array of complex multipath values, a spectrum and its sum, a total RSSI, and the bandwidth
 * and FFT size. Load and DebugLoad walk the buffer record by record and write into these public
 * arrays in place, and PaCount tells how many preamble slots the last parse filled. Record order
 * matters. A CINR/RSSI record fills the preamble detected just before it, and a parameters record
 * changes FFT_Size, which sizes the multipath and spectrum records that follow.
 */
using System;
using System.Drawing.Drawing2D;
using System.IO.Ports;
using System.Windows.Forms;

namespace WiMax
{
    public class WiMaxData
    {
        public const ushort EID_PREAMBLE_DETECT = 0x01;
        public const ushort EID_MULTIPATH = 0x02;
        public const ushort EID_INDIVIDUAL_SPECTRUM = 0x03;
        public const ushort EID_TOTAL_CINR_RSSI = 0x04;
        public const ushort EID_PREAMBLE_MAP = 0x05;
        public const ushort EID_TOTAL_RSSI = 0x06;
        public const ushort EID_PARAMETERS = 0x07;

        public const short MAX_FFT_SIZE = 1024;
        /// <summary>
        /// Ten slots, created by both constructors. Load writes at PaCount, so an eleventh detect
        /// record in one buffer throws and ends the parse.
        /// </summary>
        public PreAmble[] Pa = new PreAmble[10];
        /// <summary>
        /// Sized MAX_FFT_SIZE; an FFT_Size large enough that reading goes past entry 1023 throws
        /// and ends the parse.
        /// </summary>
        public Complex[] Mp = new Complex[MAX_FFT_SIZE];
        public short[] Spec = new short[MAX_FFT_SIZE];
        /// <summary>
        /// Set true by Load when a multipath or spectrum record is parsed.
        /// </summary>
        public bool NewMp = false;
        public bool NewSpec = false;
        /// <summary>
        /// Sum of the raw values from the last spectrum record; 1024 values of at most 32767 each
        /// fit in an int.
        /// </summary>
        public int SpecTotal = 0;        
        public int TotalRssi = 0;

        public ushort PaCount = 0;
        /// <summary>
        /// Load reads FFT_Size spectrum values and FFT_Size / 3 multipath pairs, which is 341 at
        /// the default 1024.
        /// </summary>
        public ushort FFT_Size = 1024;
        public byte Bandwidth = 2;
        /// <summary>
        /// Copies each preamble's index and frequency offset, and each multipath value through its
        /// re and im. CINR, RSSI, the counts, the sizes and the flags keep their defaults, and Spec
        /// is filled with -120 instead of the source's values.
        /// </summary>
        public WiMaxData(WiMaxData wmd)
        {
            for (short i = 0; i < 10; i++)
            {
                Pa[i] = new PreAmble();
                Pa[i].index = wmd.Pa[i].index;
                Pa[i].frequency_offset = wmd.Pa[i].frequency_offset;
            }
            for (int i = 0; i < MAX_FFT_SIZE; i++)
            {
                Mp[i] = new Complex(wmd.Mp[i].re, wmd.Mp[i].im);
                Spec[i] = -120;
            }

        }

        /// <summary>
        /// Creates all ten PreAmble slots and 1024 zeroed Complex values, so the parse can write
        /// fields without null checks.
        /// </summary>
        public WiMaxData()
        {
            for (short i = 0; i < 10; i++)
            {
                Pa[i] = new PreAmble();
            }
            for (int i = 0; i < MAX_FFT_SIZE; i++)
            {
                Mp[i] = new Complex(0, 0);
            }
        }

        /// <summary>
        /// Resets only the count; the slot contents stay until they are overwritten.
        /// </summary>
        public void ClearPa()
        {
            PaCount = 0;
        }

        /// <summary>
        /// Parses a buffer of records. Each record has a 2-byte id and a 2-byte length, and the
        /// length field is skipped, so the payload size comes only from the id. Unknown ids skip
        /// the payload their length gives.
        /// </summary>
        public void Load(byte[] data, uint length)
        {
            ushort eid = 0;
            // The count restarts on every call, so preambles fill from slot 0 and only this
            // buffer's detect records are counted.
            PaCount = 0;
            // Any read past the end of data or past the ten Pa slots throws; the empty catch ends
            // the parse quietly and keeps whatever was already written.
            try
            {
                int Index = 0;
                // length - Index is computed as a long, so the loop stops once Index reaches
                // length; length can be smaller than data.Length to parse only a prefix.
                while (length - Index > 0)
                {
                    eid = BitConverter.ToUInt16(data, Index);
                    Index += 2;
                    Index += 2; //skip length data 

                    // A header that reaches the last byte leaves no payload, so parsing stops.
                    if (Index > length - 1)
                    {
                        break;
                    }

                    switch (eid)
                    {
                        // The payload is one index byte and then a two-byte offset, and the slot
                        // counts only if the offset starts inside length. For a 7-byte buffer, the
                        // header is bytes 0-3, the index is byte 4 and the offset is bytes 5-6, so
                        // the slot is counted.
                        case EID_PREAMBLE_DETECT:
                            Pa[PaCount].index = data[Index];
                            Index++;
                            if (Index <= length - 1)
                            {
                                Pa[PaCount].frequency_offset = BitConverter.ToUInt16(data, Index);
                                PaCount++;
                                Index += 2;
                            }
                            break;

                        // Reads up to FFT_Size / 3 re/im pairs of 2 bytes each, 1364 bytes at
                        // FFT_Size 1024, and stops at the end of length; Mp entries not read keep
                        // their earlier values.
                        case EID_MULTIPATH:
                            NewMp = true;
                            for (ushort i = 0; i < FFT_Size / 3; i++)
                            {
                                Mp[i].re = BitConverter.ToInt16(data, Index);
                                Index += 2;
                                if (Index > length - 1 || Index >= length)
                                {
                                    break;
                                }
                                Mp[i].im = BitConverter.ToInt16(data, Index);
                                Index += 2;
                                if (Index > length - 1)
                                {
                                    break;
                                }
                            }
                            break;

                        // Reads up to FFT_Size values, 2048 bytes at the default size, and adds
                        // each one to SpecTotal as it is read.
                        case EID_INDIVIDUAL_SPECTRUM:
                            NewSpec = true;
                            SpecTotal = 0;
                            for (ushort i = 0; i < FFT_Size; i++)
                            {
                                Spec[i] = BitConverter.ToInt16(data, Index);
                                SpecTotal += Spec[i];
                                
                                Index += 2;
                                if (Index > length - 1)
                                {
                                    break;
                                }
                            }
                            break;

                        // Applies to the most recent preamble, slot PaCount - 1. With no detect
                        // record earlier in this buffer the index is -1, which throws and ends the
                        // parse. Raw values are divided by 16.0, so -1600 becomes -100.0.
                        case EID_TOTAL_CINR_RSSI:
                            Pa[PaCount -1].cinr = BitConverter.ToInt16(data, Index) / 16.0;
                            Index += 2;
                            if (Index <= length - 1)
                            {
                                Pa[PaCount - 1].rssi = BitConverter.ToInt16(data, Index) / 16.0;
                                Index += 2;

                                if (Index > length - 1)
                                {
                                    break;
                                }
                            }
                            break;

                        case EID_TOTAL_RSSI:
                            // Integer division truncates toward zero: -1925 / 16 gives -120.
                            TotalRssi = BitConverter.ToInt16(data, Index) / 16;
                            Index += 2;

                            break;

                        // Bandwidth is one byte, followed by a two-byte FFT_Size; multipath and
                        // spectrum records after this one, in this buffer and later ones, are read
                        // with the new size.
                        case EID_PARAMETERS:
                            Bandwidth = data[Index];
                            Index ++;
                            if (Index <= length - 1)
                            {
                                FFT_Size = BitConverter.ToUInt16(data, Index);
                                Index += 2;
                            }
                            break;

                        default:
                            // Index - 2 points back at the skipped length field, so the payload is
                            // stepped over by its stated size.
                            Index += BitConverter.ToUInt16(data, Index - 2);
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same parse as Load, except that multipath records read FFT_Size pairs instead of a third
        /// of them: 4096 bytes at the default 1024, filling all of Mp.
        /// </summary>
        public void DebugLoad(byte[] data, uint length)
        {
            ushort eid = 0;
            PaCount = 0;
            try
            {
                int Index = 0;
                while (length - Index > 0)
                {
                    eid = BitConverter.ToUInt16(data, Index);
                    Index += 2;
                    Index += 2; //skip length data 

                    if (Index > length - 1)
                    {
                        break;
                    }

                    switch (eid)
                    {
                        case EID_PREAMBLE_DETECT:
                            Pa[PaCount].index = data[Index];
                            Index++;
                            if (Index <= length - 1)
                            {
                                Pa[PaCount].frequency_offset = BitConverter.ToUInt16(data, Index);
                                PaCount++;
                                Index += 2;
                            }
                            break;

                        case EID_MULTIPATH:
                            NewMp = true;
                            for (ushort i = 0; i < FFT_Size; i++)
                            {
                                Mp[i].re = BitConverter.ToInt16(data, Index);
                                Index += 2;
                                if (Index > length - 1 || Index >= length)
                                {
                                    break;
                                }
                                Mp[i].im = BitConverter.ToInt16(data, Index);
                                Index += 2;
                                if (Index > length - 1)
                                {
                                    break;
                                }
                            }
                            break;

                        case EID_INDIVIDUAL_SPECTRUM:
                            NewSpec = true;
                            SpecTotal = 0;
                            for (ushort i = 0; i < FFT_Size; i++)
                            {
                                Spec[i] = BitConverter.ToInt16(data, Index);
                                SpecTotal += Spec[i];

                                Index += 2;
                                if (Index > length - 1)
                                {
                                    break;
                                }
                            }
                            break;

                        case EID_TOTAL_CINR_RSSI:
                            Pa[PaCount - 1].cinr = BitConverter.ToInt16(data, Index) / 16.0;
                            Index += 2;
                            if (Index <= length - 1)
                            {
                                Pa[PaCount - 1].rssi = BitConverter.ToInt16(data, Index) / 16.0;
                                Index += 2;

                                if (Index > length - 1)
                                {
                                    break;
                                }
                            }
                            break;

                        case EID_TOTAL_RSSI:
                            TotalRssi = BitConverter.ToInt16(data, Index) / 16;
                            Index += 2;

                            break;

                        case EID_PARAMETERS:
                            Bandwidth = data[Index];
                            Index++;
                            if (Index <= length - 1)
                            {
                                FFT_Size = BitConverter.ToUInt16(data, Index);
                                Index += 2;
                            }
                            break;

                        default:
                            Index += BitConverter.ToUInt16(data, Index - 2);
                            break;
                    }
                }
            }
            catch
            {
                
            }
        }
    }
}
