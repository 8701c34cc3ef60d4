/*
 * Stores one detected preamble's index, frequency offset, CINR, RSSI, update flag and idle count.
 * A new one starts with index 255 and everything else zero or false; the copy constructor copies
 * all six fields.
 */
using System.Drawing.Drawing2D;
using System.IO.Ports;
using System.Windows.Forms;

namespace WiMax
{
    public class PreAmble
    {
        public byte index;
        public ushort frequency_offset;
        public double cinr;
        public double rssi;
        public bool Updated;
        public uint IdleCount;
        public PreAmble()
        {
            index = 255;
            frequency_offset = 0;
            cinr = 0;
            rssi = 0;
            Updated = false;
            IdleCount = 0;
        }

        public PreAmble(PreAmble pa)
        {
            index = pa.index;
            frequency_offset = pa.frequency_offset;
            cinr = pa.cinr;
            rssi = pa.rssi;
            Updated = pa.Updated;
            IdleCount = pa.IdleCount;
        }
    }
}
