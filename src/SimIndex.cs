/*
 * Simulates a single-index data record and decodes and encodes the byte frames that carry records.
 * The static constructor and UpdateData lay out a payload in RecordData; each UpdateData call
 * varies CINR and RSSI. Process takes incoming bytes one at a time through a state machine that
 * fills the same RecordData buffer and checks an XOR checksum. It then stays in COMPLETE until
 * Reset is called, and any return to START wipes the buffer. Format separately wraps a caller's
 * bytes into RecordOut using the matching escaping.
 */
using System;

namespace WiMax
{
    internal static class SimIndex
    {
        private const int START = 1;
        private const int TRIGGER1 = 2;
        private const int TRIGGER2 = 3;
        private const int ID_EXCEPTION = 4;
        private const int ID = 5;
        private const int ENDTRIGGER1 = 6;
        private const int COMPLETE = 7;
        /// <summary>
        /// Size of both buffers. Process drops a frame whose payload reaches this many bytes.
        /// </summary>
        private const int MAXRECLEN = 8192;
        private static int RecordState = START;
        public static uint RecordLength = 0;
        public static byte RecordID = WiMax.rspSingleIndexData;
        public static byte[] RecordData = new byte[MAXRECLEN];
        public static uint RecordOutLength = 0;
        public static byte[] RecordOut = new byte[MAXRECLEN];

        public static Random r = new Random();
        /// <summary>
        /// Signal values are kept scaled by 16, so -72 * 16 = -1152 stands for -72.
        /// </summary>
        public static short rssi = -72 * 16;
        public static short cinr = 0xa0;
        /// <summary>
        /// offset and Up form a triangle wave. Starting at 0, offset climbs one step per UpdateData
        /// call to 10, falls back to 0, and repeats.
        /// </summary>
        static double offset = 0;
        static bool Up = true;

        static uint cs_count = 0;

        static SimIndex()
        {
            // Reset runs first, so the buffer and RecordLength are zero before the payload is
            // written.
            Reset();
            short si = 0;
            ushort padd = 0;
            Toolbox.ToBytes((ushort)1, ref RecordData, si); si += 2; //Minimum BR
            Toolbox.ToBytes(padd, ref RecordData, si); si += 2;
            RecordData[si++] = 100;
            RecordData[si++] = 0;//Access request persistence probability
            RecordData[si++] = 0;//Access Busy Persistence probability
            Toolbox.ToBytes((ushort)4, ref RecordData, si); si += 2;//Sector index
            Toolbox.ToBytes(padd, ref RecordData, si); si += 2;
            Toolbox.ToBytes(cinr, ref RecordData, si); si += 2;
            Toolbox.ToBytes(rssi, ref RecordData, si); si += 2;
            Toolbox.ToBytes((ushort)6, ref RecordData, si); si += 2;//Neighbor Delta
            Toolbox.ToBytes(padd, ref RecordData, si); si += 2;
            Toolbox.ToBytes(rssi, ref RecordData, si); si += 2;

            // si ends at 21: nine two-byte fields plus three single bytes.
            RecordLength = (uint)si;
        }

        public static void UpdateData()
        {
            double rand = r.NextDouble();
            if (Up == true)
            {
                offset += 1;
                if (offset >= 10)
                    Up = false;
            }
            else
            {
                offset -= 1;
                if (offset <= 0)
                    Up = true;

            }

            // With offset in 0..10, CINR runs from 15 * 16 = 240 to 25 * 16 = 400.
            cinr = (short)((15 + offset) * 16);
            // NextDouble lies in [0, 1), so RSSI falls in [-1152, -992). For example, rand 0.5
            // gives -67 * 16 = -1072. The last field repeats the same RSSI.
            rssi = (short)((-72 + rand * 10) * 16);

            // Uses the same layout as the static constructor, so the two must be changed together.
            short si = 0;
            ushort padd = 0;
            Toolbox.ToBytes((ushort)1, ref RecordData, si); si += 2;//Minimum BR
            Toolbox.ToBytes(padd, ref RecordData, si); si += 2;
            RecordData[si++] = 100;
            RecordData[si++] = 0;//Access request persistence probability
            RecordData[si++] = 0;//Access Busy Persistence probability
            Toolbox.ToBytes((ushort)4, ref RecordData, si); si += 2;//Sector index
            Toolbox.ToBytes(padd, ref RecordData, si); si += 2;
            Toolbox.ToBytes(cinr, ref RecordData, si); si += 2;
            Toolbox.ToBytes(rssi, ref RecordData, si); si += 2;
            Toolbox.ToBytes((ushort)6, ref RecordData, si); si += 2;//Neighbor Delta
            Toolbox.ToBytes(padd, ref RecordData, si); si += 2;
            Toolbox.ToBytes(rssi, ref RecordData, si); si += 2;

            RecordLength = (uint)si;
        }

        public static void Reset()
        {
            RecordState = START;
            RecordLength = 0;
            // Clears the whole buffer, not just the used length.
            for (short i = 0; i < MAXRECLEN; i++)
                RecordData[i] = 0;
        }

        /// <summary>
        /// Frame decoder: DLE STX, an ID byte, payload, then DLE ETX. Inside the frame a literal
        /// DLE arrives as DLE DLE_DLE. Always returns SUCCESS; poll RecordComplete for the result.
        /// </summary>
        public static int Process(byte data)
        {

            switch (RecordState)
            {
                case START:
                    if (data == (byte)PCCOMM_SYNCH.DLE)
                        RecordState = TRIGGER1;
                    break;
                case TRIGGER1:
                    if (data == (byte)PCCOMM_SYNCH.STX)
                        RecordState = TRIGGER2;
                    else
                        RecordState = START;
                    break;
                case TRIGGER2:
                    RecordID = data;
                    // An ID of DLE is itself escaped, so the next byte must be DLE_DLE.
                    if (RecordID == (byte)PCCOMM_SYNCH.DLE)
                        RecordState = ID_EXCEPTION;
                    else
                        RecordState = ID;
                    break;
                case ID_EXCEPTION:
                    if (data == (byte)PCCOMM_SYNCH.DLE_DLE)
                        RecordState = ID;
                    else
                        RecordState = START;
                    break;
                case ID:
                    // A DLE is not stored here; the next byte decides between an escaped DLE and
                    // the end of the frame.
                    if (data == (byte)PCCOMM_SYNCH.DLE)
                        RecordState = ENDTRIGGER1;
                    else
                    {
                        RecordData[RecordLength++] = data;
                        // Reaching MAXRECLEN drops the frame, which keeps the write index inside
                        // the buffer.
                        if (RecordLength == MAXRECLEN)
                            RecordState = START;
                    }
                    break;
                case ENDTRIGGER1:
                    if (data == (byte)PCCOMM_SYNCH.ETX)
                    {
                        RecordState = COMPLETE;
                        // The last payload byte is the sender's checksum. For example, ID 0x05
                        // with data 0x03 needs a final byte 0x06, since 05 ^ 03 ^ 06 = 0.
                        if (Checksum() != 0)
                            RecordState = START;
                    }
                    else if (data == (byte)PCCOMM_SYNCH.DLE_DLE)
                    {
                        RecordState = ID;
                        RecordData[RecordLength++] = (byte)PCCOMM_SYNCH.DLE;
                        if (RecordLength == MAXRECLEN)
                            RecordState = START;
                    }
                    else
                    {
                        RecordState = START;
                    }
                    break;
                // Further bytes are ignored here, so the caller must read RecordData and call
                // Reset before the next frame can be decoded.
                case COMPLETE:
                    break;
            }
            // Any path back to START wipes RecordData and RecordLength, including idle bytes that
            // are not DLE.
            if (RecordState == START)
                Reset();
            return (int)PCCOMM_SUCCESS.SUCCESS;
        }


        private static short Checksum()
        {
            // Seeding with RecordID folds the ID into the XOR along with every stored payload
            // byte.
            byte checksum = RecordID;
            for (short i = 0; i < RecordLength; i++)
                checksum ^= RecordData[i];
            if (checksum != 0)
                return -1;
            return 0;
        }

        public static bool RecordComplete()
        {
            if (RecordState == COMPLETE)
                return true;
            return false;
        }

        /// <summary>
        /// Encodes inrec with the same escaping Process expects; no ID byte is written. The worst
        /// case of every byte being DLE needs 2 * inlen + 4 bytes, so inlen must stay under 4094
        /// to fit RecordOut.
        /// </summary>
        public static void Format(byte[] inrec, uint inlen)
        {
            // Example: inrec {0x01, DLE} with inlen 2 yields DLE STX 0x01 DLE DLE_DLE DLE ETX, so
            // RecordOutLength is 7.
            uint outlen = 0;
            RecordOut[outlen++] = (byte)PCCOMM_SYNCH.DLE;
            RecordOut[outlen++] = (byte)PCCOMM_SYNCH.STX;
            for (uint i = 0; i < inlen; i++)
            {
                if (inrec[i] == (byte)PCCOMM_SYNCH.DLE)
                {
                    RecordOut[outlen++] = (byte)PCCOMM_SYNCH.DLE;
                    RecordOut[outlen++] = (byte)PCCOMM_SYNCH.DLE_DLE;
                }
                else
                {
                    RecordOut[outlen++] = inrec[i];
                }
            }
            RecordOut[outlen++] = (byte)PCCOMM_SYNCH.DLE;
            RecordOut[outlen++] = (byte)PCCOMM_SYNCH.ETX;
            RecordOutLength = outlen;
        }

    }
}
