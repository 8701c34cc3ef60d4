/*
 * Holds one base station's identifier, CINR and RSSI readings, an update flag and an idle counter,
 * and can copy them from another instance.
 */
namespace WiMax
{
    #region Class definitions

    public class BaseStation
    {
        public byte BSID;
        public double cinr;
        public double rssi;
        public bool Updated;
        public uint IdleCount;

        public BaseStation()
        {
            this.BSID = 255;
            this.cinr = 0.0;
            this.rssi = 0.0;
            this.Updated = false;
            this.IdleCount = 0;
        }
        /// <summary>
        /// Copies all five fields from pa, which must not be null or the first read throws
        /// NullReferenceException.
        /// </summary>
        public BaseStation(BaseStation pa)
        {
            this.BSID = pa.BSID;
            this.cinr = pa.cinr;
            this.rssi = pa.rssi;
            this.Updated = pa.Updated;
            this.IdleCount = pa.IdleCount;
        }
    }
    #endregion
}
