/*
 * Holds one public array of 114 doubles, all zero on construction.
 */
using System.Drawing.Drawing2D;
using System.IO.Ports;
using System.Windows.Forms;

namespace WiMax
{
    public class PreAmbleMap
    {
        public double[] map;

        public PreAmbleMap()
        {
            map = new double[114];
        }
    }
}
