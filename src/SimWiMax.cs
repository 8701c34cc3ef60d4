using System;
using System.Media;


namespace WiMax
{
	/// <summary>
	/// Simulates the collection of WiMax data. This is necessary because the mobile device used in
	/// field testing did not directly output NMEA data. It required a software driver to convert
	/// the data to a NMEA format
	/// </summary>
	internal static class SimWiMax
	{

		//
		// The variables
		//
		private const int    START = 1;
		private const int    TRIGGER1 = 2;
		private const int    TRIGGER2 = 3;
		private const int    ID_EXCEPTION = 4;
		private const int    ID = 5;
		private const int    ENDTRIGGER1 = 6;
		private const int    COMPLETE = 7;		      
		private const int    MAXRECLEN = 8192;
		private static int RecordState = START;

		public static uint   RecordLength  = 0;
		public static byte   RecordID   = WiMax.rspWiMaxData;
		public static byte[] RecordData = new byte[MAXRECLEN];
		public static uint   RecordOutLength  = 0;
		public static byte[] RecordOut = new byte[MAXRECLEN];


		// random rss and cinr values
		public static Random r = new Random();

		/// <summary>
		/// Readings are stored in sixteenths of a unit, so -72 becomes -1152.
		/// </summary>
		public static short rssi = -72 * 16;
		public static short cinr = -3 * 16;

		private static uint cs_count = 0;

		/// <summary>
        /// Initailize the record data with a converted initial NMEA sentence.
        /// This is built from fixed values except for the rssi and cinr values.
        /// </summary>
		static SimWiMax()
		{
			// The buffer is zeroed first, so bytes past RecordLength are always zero.
			Reset();

			short i = 0;
			ushort zero = 0;

			Toolbox.ToBytes((ushort)1, ref RecordData, i);
			i += 2;

			Toolbox.ToBytes(zero, ref RecordData, i);
			i += 2;

			// 2.5
			RecordData[i++] = 100;
			RecordData[i++] = 0;
			RecordData[i++] = 0;
 

			// 4 (cinr) 2 bytes
			Toolbox.ToBytes((ushort)4, ref RecordData, i);
			i += 2;

			// 0
			Toolbox.ToBytes(zero, ref RecordData, i);
			i += 2;

			// cinr
			Toolbox.ToBytes(cinr, ref RecordData, i);
			i += 2;

			// rssi
			Toolbox.ToBytes(rssi, ref RecordData, i);
			i += 2;

			// 6 2 bytes
			Toolbox.ToBytes((ushort)6, ref RecordData, i);
			i += 2;

			// 0
			Toolbox.ToBytes(zero, ref RecordData, i);
			i += 2;

			// rssi
			Toolbox.ToBytes(rssi, ref RecordData, i);
			i += 2;

			// The record is 21 bytes long: eight 2-byte fields plus three single bytes.
			RecordLength = (uint)i;
		}


		/// <summary>
        /// Call me to update the random rssi and cinr values
        /// </summary>
		public static void UpdateData()
		{
			// One random draw drives both values, so they rise and fall together. For example, r1
			// = 0.5 gives cinr = 200 and rssi = -1112. cinr ranges from 160 up to 240, and rssi
			// from -1152 up to -1072.
			double r1 = r.NextDouble();
			cinr = (short)((10.0 + r1*5.0) * 16.0);
			rssi = (short)((-72.0 + r1*5.0) * 16.0);

			short i = 0;
			ushort zero = 0;

			Toolbox.ToBytes((ushort)1, ref RecordData, i);
			i += 2;

			Toolbox.ToBytes(zero, ref RecordData, i);
			i += 2;

			// 2.5
			RecordData[i++] = 100;
			RecordData[i++] = 0;
			RecordData[i++] = 0;
 

			// 4 (cinr) 2 bytes
			Toolbox.ToBytes((ushort)4, ref RecordData, i);
			i += 2;

			// 0
			Toolbox.ToBytes(zero, ref RecordData, i);
			i += 2;

			// cinr
			Toolbox.ToBytes(cinr, ref RecordData, i);
			i += 2;

			// rssi
			Toolbox.ToBytes(rssi, ref RecordData, i);
			i += 2;

			// 6 2 bytes
			Toolbox.ToBytes((ushort)6, ref RecordData, i);
			i += 2;

			// 0
			Toolbox.ToBytes(zero, ref RecordData, i);
			i += 2;

			// rssi
			Toolbox.ToBytes(rssi, ref RecordData, i);
			i += 2;
			RecordLength = (uint)i;
		}


		/// <summary>
        /// Call me to reset this state machine so that you may process the next 
        /// WiMax record.
        /// </summary>
		public static void Reset()
		{
			RecordState = START;
			RecordLength = 0;

			for(short i = 0;  i < MAXRECLEN;  i++)
				RecordData[i] = 0;
		}

		/// <summary>
        /// Call me for every byte of wimax data received. This is a state machine that reconstructs
        /// the mobile unit data packets
        /// </summary>
        /// <param name="data">The byte of data to process</param>
        /// <returns></returns>
		public static int Process(byte data)
		{
			// Each call consumes one byte. A frame is DLE STX, an ID byte, payload bytes, then DLE
			// ETX. Inside a frame, a DLE followed by DLE_DLE stands for one literal DLE.
			switch (RecordState)
			{
				// now handle different states

				case (START):
				{
					if (data == (byte)PCCOMM_SYNCH.DLE)
						RecordState = TRIGGER1;

					break;
				}

				case (TRIGGER1):
				{
					if (data == (byte)PCCOMM_SYNCH.STX)
						RecordState = TRIGGER2;
					else
						RecordState = START;

					break;
				}

				// The byte after DLE STX is always taken as the record ID, even before any payload
				// arrives.
				case (TRIGGER2):
					{
						RecordID = data;

						if (RecordID == (byte)PCCOMM_SYNCH.DLE)
							RecordState = ID_EXCEPTION;
						else
							RecordState = ID;

						break;
					}

				// An ID equal to DLE must be escaped with DLE_DLE. Any other byte drops the frame.
				case (ID_EXCEPTION):
					{
						if (data == (byte)PCCOMM_SYNCH.DLE_DLE)
							RecordState = ID;
						else
							RecordState = START;

						break;
					}

				case (ID):
					{
						if (data == (byte)PCCOMM_SYNCH.DLE)
							RecordState = ENDTRIGGER1;
						else
						{
							RecordData[RecordLength++] = data;

							// A payload that reaches MAXRECLEN bytes is dropped rather than
							// written past the buffer.
							if (RecordLength == MAXRECLEN)
							  RecordState = START;
						}

						break;
					}

				case (ENDTRIGGER1):
					{
						// A DLE inside the payload must be followed by ETX or DLE_DLE. Any other
						// byte drops the frame.
						if (data == (byte)PCCOMM_SYNCH.ETX)
						{
							// this record is done
							RecordState = COMPLETE;

							// check the checksum
							if ( Checksum () != 0 )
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
							RecordState = START;

						break;
					}
				// COMPLETE holds, and all further bytes are ignored, until Reset is called.
				case (COMPLETE):
					break;

			}

			// Every path back to START clears the buffer, so a dropped frame leaves no partial
			// data behind.
			if (RecordState == START)
			  	Reset();

			return (int)PCCOMM_SUCCESS.SUCCESS;
		}



		/// <summary>
        /// Internal checksum calculation
        /// </summary>
        /// <returns></returns>
		private static short Checksum ()

		{
		  // The XOR of the ID and all payload bytes must be zero. An empty payload passes only
		  // when the ID itself is zero.
		  byte cs = RecordID;
		  for(short i = 0;  i < RecordLength; i++)
			cs^= RecordData[i];

		  if(cs != 0)
			return(-1);
		  else
			return (0);
		}


		/// <summary>
        /// Call me to check if the record is complete, thus ready for formating
        /// </summary>
        /// <returns>true if ready to format</returns>
		public static bool RecordComplete()
		{
		  if (RecordState == COMPLETE)
			return true;

		  return false;
		}



		/// <summary>
        /// formats a data packet received from the mobile device that includes the trigger
        /// characters.
        /// </summary>
        /// <param name="inrec">The array of bytes from the mobile device, including trigger characters</param>
        /// <param name="inlen">The number of bytes</param>
		public static void Format(byte[] inrec, uint inlen)
		{
		  uint j = 0;

		  // In the worst case every input byte is a DLE, giving 2*inlen+4 output bytes. So inlen
		  // must be at most 4094 to fit in RecordOut.
		  RecordOut[j++] = (byte)PCCOMM_SYNCH.DLE;
		  RecordOut[j++] = (byte)PCCOMM_SYNCH.STX;

		  for(uint i = 0;  i < inlen;  i++)
		  {
			if(inrec[i] == (byte)PCCOMM_SYNCH.DLE)
			{
			  RecordOut[j++] = (byte)PCCOMM_SYNCH.DLE;
			  RecordOut[j++] = (byte)PCCOMM_SYNCH.DLE_DLE;
	 		}
			else
			  RecordOut[j++] = inrec[i];
		  }

		  RecordOut[j++] = (byte)PCCOMM_SYNCH.DLE;
		  RecordOut[j++] = (byte)PCCOMM_SYNCH.ETX;
		  RecordOutLength =  j;
		}
	};
}
