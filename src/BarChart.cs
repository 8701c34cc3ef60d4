/*
 * Draws a bar chart of one bar per preamble index on a black background, with an RSSI scale in
 * dBm. Callers store levels through SetValue, which clamps both the index and the value. The Paint
 * handler renders every bar into the off-screen bitmap MemBmp and then copies it to the screen.
 * The Resize handler rebuilds MemBmp and sets GridTop, GridBottom and GridRangeY, which Normalize
 * uses to turn a level into a screen row; until it has run, GridRangeY is zero and every bar
 * reaches row 0. ColorMode decides whether bar colors come from the level or from a color stored
 * per bar.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WiMax
{
    public class BarChart : UserControl
    {
        /// <summary>
        /// Values for ColorMode: owner mode fills each bar with the DataColor stored alongside its
        /// value, and Y mode derives the color from the level through GetColorBrush.
        /// </summary>
        public const int CLR_BY_OWNER = 1;
        public const int CLR_BY_Y = 2;

        /// <summary>
        /// Sort keys; setting Sort stores one and repaints, and nothing in this class orders the
        /// bars by it.
        /// </summary>
        public const ushort SORT_ARRIVAL = 1, SORT_MAC = 2, SORT_RSSI = 3, SORT_SSID = 4, SORT_CHANNEL = 5;
        private IContainer components = null;
        ushort _Sort = SORT_RSSI;
        /// <summary>
        /// Bar count; indexes run 0 to Bars - 1, matching the 0-113 axis title, and Data and
        /// DataColor are sized from it only in the constructors.
        /// </summary>
        public ushort Bars = 114;
        int ColorMode = CLR_BY_Y;
        string TopTitle = "";

        StringFormat sf = new StringFormat();
        Bitmap MemBmp = new Bitmap(100, 100);
        SolidBrush BlackBrush = new SolidBrush(Color.Black);
        SolidBrush WhiteBrush = new SolidBrush(Color.White);
        Brush ThisBrush = new SolidBrush(Color.White);
        Pen GridPen = new Pen(Color.DarkBlue, 2);
        Pen BrightWhite = new Pen(Color.White);
        Pen BrightGreen = new Pen(Color.FromArgb(128, 255, 128));
        Pen BrightRed = new Pen(Color.FromArgb(255, 96, 96));
        Pen Gray = new Pen(Color.Gray);
        Pen ThisPen;
        RectangleF rf = new RectangleF();
        Font Font10 = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Regular);
        Font Font12 = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Regular);

        /// <summary>
        /// DataTop defaults to 0 and DataBottom to -100, so stored levels stay in [-100, 0] dBm and
        /// DataRangeY, their spread, is 100. The Grid fields are screen rows set by the Resize
        /// handler; GridRangeY is negative because screen rows grow downward.
        /// </summary>
        public int GridRangeY;
        public int GridTop;
        public int GridBottom = 125;
        public double DataRangeY = 100;
        public double DataTop;
        public double DataBottom = -100;
        private double[] Data;
        private Color[] DataColor;

        /// <summary>
        /// Starts every bar at DataBottom with white as its owner color, and attaches to the parent
        /// c only after the arrays are filled.
        /// </summary>
        public BarChart(Control c)
        {
            InitializeComponent();
            Init();
            AllocateArrays(Bars);
            for (uint u = 0; u < Bars; u++)
                SetValue(u, Color.White, DataBottom);
            this.Parent = c;
        }
        /// <summary>
        /// Like the other constructor but with a chosen color mode; per-bar colors keep the default
        /// Color value until SetValue is called with a color.
        /// </summary>
        public BarChart(Control c, int clr_mode)
        {
            InitializeComponent();
            Init();
            ColorMode = clr_mode;
            AllocateArrays(Bars);
            for (uint u = 0; u < Bars; u++)
                SetValue(u, DataBottom);
            this.Parent = c;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BarChart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.DoubleBuffered = true;
            this.Name = "BarChart";
            this.Size = new System.Drawing.Size(255, 243);
            this.Resize += new System.EventHandler(this.BarChart_Resize);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.BarChart_Paint);
            this.ResumeLayout(false);
        }

        void Init()
        {
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;
        }
        /// <summary>
        /// Layout is in tenths of the control size, with the plot area running from Width/10 to
        /// 9*Width/10 across and from Height/10 to 9*Height/10 down.
        /// </summary>
        private void BarChart_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = Graphics.FromImage(MemBmp);
            g.FillRectangle(new SolidBrush(Color.FromArgb(0, 0, 0)), ClientRectangle);

            rf.X = Width / 10;
            rf.Y = 9 * Height / 10;
            rf.Width = 8 * Width / 10;
            rf.Height = Height / 10;

            g.DrawString("Preamble Indices (0-113)", Font12, WhiteBrush, rf, sf);
            // sf is shared and keeps its alignment between paints: Far right-aligns the scale
            // labels, and only the bar branch below sets it back to Center.
            sf.Alignment = StringAlignment.Far;
            ThisPen = BrightWhite;

            rf.X = 0;
            rf.Width = Width / 15;
            rf.Height = Height / 20;
            for (int ctr = 0; ctr <= 10; ctr++)
            {
                // Eleven scale rows from Height/10 to 9*Height/10; for Height 500 they fall at 50,
                // 90, ... 450 and are labeled 0, -10, ... -100. The bottom row gets no gray line
                // because the x axis lies there.
                int lineY = Height / 10 + ctr * 8 * Height / 100;
                short level = (short)(DataTop - ctr * Math.Abs(DataTop - DataBottom) / 10);
                rf.Y = lineY - rf.Height / 2;

                g.DrawString(level.ToString(), Font10, WhiteBrush, rf, sf);
                if (ctr < 10) g.DrawLine(Gray, Width / 10, lineY, 9 * Width / 10, lineY);
            }


            rf.Y = Height / 2;
            Draw.RotatedText(g, "RSSI (dBm)", 90, Font12, WhiteBrush, rf.X, rf.Y);

            Point origin = new Point(Width / 10, 9 * Height / 10);
            int yAxisLength = 8 * Height / 10;
            int xAxisLength = 8 * Width / 10;
            Draw.Arrow(g, 90, origin, yAxisLength, Color.DarkBlue);
            Draw.Arrow(g, 0, origin, xAxisLength + 10, Color.DarkBlue);


            if (Bars > 0)
            {
                int screenY;
                int screenBottom = origin.Y;
                int x;
                // Each bar is half its slot wide, by integer division, and at least 1 px. Width
                // 1000 gives 800/228 = 3 px, and any Width under 285 gives 1 px for 114 bars.
                int w = Math.Max(1, 8 * Width / 10 / (Bars * 2));
                int dx = 8 * Width / 10 / Bars;
                sf.Alignment = StringAlignment.Center;
                for (int ctr = 0; ctr < Bars; ctr++)
                {
                    if (Data[ctr] >= -100)
                    {
                        // Example: Width 1000 gives origin.X 100 and xAxisLength 800, so bar 57
                        // starts at 100 + 5 + 57*800/114 = 505.
                        x = origin.X + 5 + (ctr) * xAxisLength / Bars; //+5 is selected margin
                        // Normalize gives the bar's top row; its bottom is origin.Y, which equals
                        // GridBottom, so a level at DataBottom draws a bar of zero height.
                        screenY = Normalize(Data[ctr]);
                        if (ColorMode == CLR_BY_Y)
                            g.FillRectangle(GetColorBrush(Data[ctr]), x, screenY, w, screenBottom - screenY);
                        else
                            g.FillRectangle(new SolidBrush(DataColor[ctr]), x, screenY, w, screenBottom - screenY);

                        // Only levels of -90 and above are labeled: a box w*20 wide, centered on
                        // the bar's left edge, holds the index, and the level rounded to whole dBm
                        // sits one line above it.
                        if (Data[ctr] >= -90)
                        { rf.Width = w * 20;
                            rf.Height = Font10.GetHeight();
                            rf.X = x - rf.Width / 2;
                            rf.Y = screenY - rf.Height;
                            g.DrawRectangle(new Pen(Color.White, 2), rf.X, rf.Y, rf.Width, rf.Height);
                            g.DrawString(ctr.ToString(), Font10, WhiteBrush, rf, sf);
                            rf.Y = rf.Y - rf.Height;
                            g.DrawString(Data[ctr].ToString("F0"), Font12, WhiteBrush, rf, sf);
                        }
                    }//if Data[ctr] exists
                }

                rf.Width = Width;
                rf.Height = Font10.GetHeight();
                rf.X = 0;
                rf.Y = 0;
                g.DrawString(TopTitle, Font10, WhiteBrush, rf, sf);

            }
            e.Graphics.DrawImage(MemBmp, 0, 0);
            g.Dispose();
        }

        private void BarChart_Resize(object sender, EventArgs e)
        {
            // A minimized control reports no area, and new Bitmap rejects a zero size, so the old
            // bitmap and grid values are kept.
            if ((Width <= 0) || (Height <= 0)) return;
            MemBmp.Dispose();
            MemBmp = new Bitmap(Width, Height);
            GridTop = Height / 10;
            GridBottom = 9 * Height / 10;
            GridRangeY = GridTop - GridBottom;
        }

        /// <summary>
        /// Maps DataTop to GridTop and DataBottom to GridBottom linearly, then clamps the result to
        /// that span. For Height 500 (GridTop 50, GridRangeY -400), a level of -50 gives 50 + 200 =
        /// 250.
        /// </summary>
        short Normalize(double y)
        {
            short yy = (short)(GridTop + (short)((GridRangeY) * (y - DataTop) / DataRangeY));
            return (short)Math.Min(Math.Max(yy, GridTop), GridBottom);
        }

        void AllocateArrays(ushort size)
        {
            Data = new double[size];
            DataColor = new Color[size];
        }
        public void SetTopTitle(string s)
        {
            TopTitle = s;
        }
        public void SetValue(uint index, double value)
        {
            // An index past the end writes to the last bar instead, and the value is clamped into
            // [DataBottom, DataTop].
            Data[Math.Min(index, Bars - 1)] = Math.Max(Math.Min(value, DataTop), DataBottom);
        }
        public void SetValue(uint index, Color c, double value) //for CLR_BY_OWNER color mode
        {
            Data[Math.Min(index, Bars - 1)] = Math.Max(Math.Min(value, DataTop), DataBottom);
            DataColor[Math.Min(index, Bars - 1)] = c;
        }
        /// <summary>
        /// Hue comes from how far the level is below DataTop and brightness from how far it is
        /// above DataBottom; for -50, hue is 48 + 127.5 = 175 and val is 127 + 64 = 191. The modulo
        /// turns the full-range 303 back into 48, so both ends of the scale share a hue.
        /// </summary>
        SolidBrush GetColorBrush(double value)
        {
            int hue = (int)((48 + 255 * (DataTop - value) / DataRangeY) % 255);
            int sat = 255;
            int val = 127 + (int)(128 * (value - DataBottom) / DataRangeY);
            int r, g, b;
            HSV_To_RGB(hue, sat, val, out r, out g, out b);
            return new SolidBrush(Color.FromArgb(r, g, b));
        }

        /// <summary>
        /// Integer HSV with hue in six regions of 42 (0-251) and 256 as full scale. For h 175, s
        /// 255, v 191 this gives region 4, remainder 7, p 0 and t 32, so r 32, g 0, b 191.
        /// </summary>
        void HSV_To_RGB(int h, int s, int v, out int r, out int g, out int b)
        {
            if (s == 0)
            {
                r = v;
                g = v;
                b = v;
                return;
            }
            // Hues 252-254 would fall into a seventh region 6, so they wrap to 0.
            if (h >= 252) h = 0;
            int region = h / 42;
            int remainder = h % 42;
            int p = (v * (256 - s)) / 256;
            int q = (v * (256 - ((s * remainder) / 42))) / 256;
            int t = (v * (256 - ((s * (42 - remainder)) / 42))) / 256;
            switch (region)
            {
                case 0:
                    r = v; g = t; b = p;
                    break;
                case 1:
                    r = q; g = v; b = p;
                    break;
                case 2:
                    r = p; g = v; b = t;
                    break;
                case 3:
                    r = p; g = q; b = v;
                    break;
                case 4:
                    r = t; g = p; b = v;
                    break;
                case 5:
                    r = v; g = p; b = q;
                    break;
                default:
                    r = 0; g = 0; b = 0;
                    break;
            }
        }

        public ushort Sort
        {
            get
            {
                return _Sort;
            }
            set
            {
                _Sort = value;
                SortList();
            }
        }
        /// <summary>
        /// Only repaints; bars are always drawn in index order.
        /// </summary>
        public void SortList()
        {
            Invalidate();
        }
        public int Count()
        {
            return Bars;
        }
    }
}//end of namespace
