/*
 * Talks to one device through the FTD2XX driver wrapper. Connect scans the device list, opens the
 * first device whose serial number starts with the expected prefix and configures it as a serial
 * port. Read and Write then work on the handle Connect stored, and Close drops RTS and releases
 * the handle. Each private setter turns the driver's status into true for FT_OK and false
 * otherwise.
 */
using System;

namespace WiMax
{
    class USB
    {
        /// <summary>
        /// Handle filled by FTD2XX.Open in Connect and used by every other call.
        /// </summary>
        private IntPtr ftHandle = new IntPtr();

        public USB()
        {
        }

        public bool Connect()
        {
            FTD2XX.DeviceListInfoNode[] Nodes;
            string sn;
            uint NodeCount = 0;
            FTD2XX.FT_STATUS ftStatus = FTD2XX.FT_STATUS.FT_OK;

            FTD2XX.GetDeviceInfoList(out Nodes, ref NodeCount);

            // Devices with no serial number or a different prefix are skipped; if opening a
            // matching device fails, the scan continues with the next one.
            for (uint i = 0; i < Nodes.Length; i++)
            {
                sn = Nodes[i].SerialNumber;
                if (sn != null && sn.StartsWith("BVS-YFIN", StringComparison.Ordinal))
                {
                    ftStatus = FTD2XX.Open(i, ref ftHandle);
                    if (ftStatus == FTD2XX.FT_STATUS.FT_OK)
                    {
                        // RTS is held low while the port is configured and raised only after every
                        // setting has succeeded; Connect returns false at the first step that
                        // fails.
                        if (this.ClrRts() == false)
                        {
                            return false;
                        }

                        if (this.SetBaudRate(57600) == false)
                        {
                            return false;
                        }

                        if (this.SetDataParms() == false)
                        {
                            return false;
                        }

                        if (this.SetFlowControl() == false)
                        {
                            return false;
                        }

                        if (this.SetRts() == false)
                        {
                            return false;
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        private bool SetBaudRate(uint dwBaudRate)
        {
            FTD2XX.FT_STATUS ftStatus = FTD2XX.FT_STATUS.FT_OK;
            ftStatus = FTD2XX.SetBaudRate(this.ftHandle, dwBaudRate);
            if (ftStatus == FTD2XX.FT_STATUS.FT_OK)
            {
                return true;
            }
            return false;
        }

        private bool SetDataParms()
        {
            FTD2XX.FT_STATUS ftStatus = FTD2XX.FT_STATUS.FT_OK;
            // In D2XX terms: 8 data bits, one stop bit, no parity.
            ftStatus = FTD2XX.SetDataCharacteristics(this.ftHandle, 8, 0, 0);
            if (ftStatus == FTD2XX.FT_STATUS.FT_OK)
            {
                return true;
            }
            return false;
        }

        private bool SetFlowControl()
        {
            FTD2XX.FT_STATUS ftStatus = FTD2XX.FT_STATUS.FT_OK;
            // Zero selects no flow control.
            ftStatus = FTD2XX.SetFlowControl(this.ftHandle, 0, 0, 0);
            if (ftStatus == FTD2XX.FT_STATUS.FT_OK)
            {
                return true;
            }
            return false;
        }

        private bool SetRts()
        {
            FTD2XX.FT_STATUS ftStatus = FTD2XX.FT_STATUS.FT_OK;
            ftStatus = FTD2XX.SetRts(this.ftHandle);
            if (ftStatus == FTD2XX.FT_STATUS.FT_OK)
            {
                return true;
            }
            return false;
        }

        private bool ClrRts()
        {
            FTD2XX.FT_STATUS ftStatus = FTD2XX.FT_STATUS.FT_OK;
            ftStatus = FTD2XX.ClrRts(this.ftHandle);
            if (ftStatus == FTD2XX.FT_STATUS.FT_OK)
            {
                return true;
            }
            return false;
        }

        public void Close()
        {
            // RTS is dropped before the handle closes, mirroring Connect.
            this.ClrRts();
            FTD2XX.Close(this.ftHandle);
        }

        /// <summary>
        /// Collects the description of each device in the driver's list, in list order.
        /// </summary>
        private string[] GetList()
        {
            FTD2XX.DeviceListInfoNode[] nodes;
            uint n = 0;
            FTD2XX.GetDeviceInfoList(out nodes, ref n);

            string[] returnValue = new string[nodes.Length];

            for (int j = 0; j < nodes.Length; j++)
            {
                returnValue[j] = nodes[j].Description;
            }

            return returnValue;
        }

        public int Read(out byte[] buffer, int pos, uint maxlen)
        {
            FTD2XX.FT_STATUS ftStatus = FTD2XX.FT_STATUS.FT_OK;
            uint RxBytes = 0, TxBytes = 0, EventSts = 0;
            uint BytesRead = 0;
            // A fresh buffer of maxlen bytes is allocated on every call.
            buffer = new byte[maxlen];           //declare as byte array.

            FTD2XX.GetStatus(this.ftHandle, ref RxBytes, ref TxBytes, ref EventSts);
            if (RxBytes > 0)
            {
                // Reads no more than is waiting or allowed: with 300 bytes queued and maxlen 256,
                // 256 are read and the rest wait for the next call.
                ftStatus = FTD2XX.Read(this.ftHandle, buffer, Math.Min(RxBytes, maxlen), out BytesRead);
                if (ftStatus == FTD2XX.FT_STATUS.FT_OK)
                {
                    return (int)BytesRead;
                }
            }

            // -1 covers both the case where nothing is waiting and a failed read.
            return -1;
        }

        public int Write(byte[] buffer, int pos, uint length)
        {
            FTD2XX.FT_STATUS ftStatus = FTD2XX.FT_STATUS.FT_OK;
            uint BytesWritten = 0;

            ftStatus = FTD2XX.Write(this.ftHandle, buffer, length, out BytesWritten); //Write the data from the buffer
            if (ftStatus == FTD2XX.FT_STATUS.FT_OK)
            {
                return (int)BytesWritten;
            }
            else
            {
                // Failure returns 0xFFFF, which callers must tell apart from a count of bytes
                // written.
                return (0xFFFF);
            }
        }

    }
}
