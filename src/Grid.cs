/*
 * Draws a 10 by 10 graph with up to three traces, axis labels, three legends, info text lines and
 * two marker shapes, and turns long horizontal mouse drags into Slide events. Samples fed through
 * SetPoint or SetPointMax are converted to pixels at once and stored in pts, and Display only
 * invalidates the control so the next paint draws them. Grid_Resize makes the plot area the middle
 * 80% of the control and re-maps the X of every stored point, so pts hold pixel coordinates, not
 * data values. Painting goes into the off-screen MemBmp, which is then copied to the screen in one
 * step.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO.Ports;
using System.Windows.Forms;

namespace WiMax
{
	public class Grid : UserControl
	{
        /// <summary>
        /// Grid type codes taken by the three-argument constructor and SetGridType; in this class
        /// they choose only the pen of trace 0.
        /// </summary>
        public const ushort GT_DEFAULT = 0;
        public const ushort GT_MULTIPATH = 1;
        public const ushort GT_PERSISTANCE = 2;
        public const ushort GT_HISTOGRAM = 3;

	    private System.ComponentModel.IContainer components = null;
        public bool DrawYLegend = true;
        public bool DrawXLegend = false;
        public bool DrawTracker = true;
        /// <summary>
        /// GridRangeY is GridTop - GridBottom, which is negative once Grid_Resize runs because
        /// screen Y grows downward; the Y mappings divide by it to turn the axis upside down.
        /// </summary>
        public int GridRangeY;
        public uint GridRangeX = 200;        
        public int GridTop;
        public int GridBottom = 125;
        public uint GridRight = 200;
        public uint GridLeft;

        const int GT_MAX_STRINGS = 15;
        string[] GridString = new String[GT_MAX_STRINGS];

        /// <summary>
        /// Data values at the top and bottom of the Y axis; the defaults give a DataRangeY of -30 -
        /// (-120) = 90.
        /// </summary>
        public int DataTop = -30;
        public int DataRangeY;
        public int DataBottom = -120;
        public uint DataRight = 200;
        public uint DataRangeX;
        public uint DataLeft = 0;
        short[][] Data = new short[3][];
        bool[] DataVisible = new bool[3];

        /// <summary>
        /// Pixel polyline for each of the three traces, one point per integer data X position; this
        /// is what Grid_Paint draws.
        /// </summary>
        Point[][] pts = new Point[3][];

        Point MarkerPoint = new Point();
        Point DeltaPoint = new Point();

        Pen[] TraceColor = new Pen[3];
        /// <summary>
        /// Data coordinates under the mouse, updated by Grid_MouseMove while the pointer is between
        /// GridLeft and GridRight.
        /// </summary>
        public int CrosshairY_Value = -120;
        public int CrosshairX_Value;

        public int CrosshairIndex = 0;
        RectangleF TopLegendRect = new RectangleF(0, 0, 100, 100);
        RectangleF BottomLegendRect = new RectangleF(0, 0, 100, 100);
        RectangleF LeftLegendRect = new RectangleF(0, 0, 100, 100);
        public string LeftLegendStr = "";
        public string TopLegendStr = "";
        public string BottomLegendStr = "";
        StringFormat sfv;


        int HighlightBegin;
        int HighlightEnd = 200;

        int CurrentX;
        int CurrentY;

        uint CHWidth = 10;
        ushort GridType;

        bool Marker = false;
        bool Delta = false;

        /// <summary>
        /// Return carries an X and Y pair to its handlers and is raised through OnReturn.
        /// </summary>
        public event ReturnEventHandler Return;
        public delegate void ReturnEventHandler(object sender, ReturnEventArgs e);
        public class ReturnEventArgs : EventArgs
        {
            private int x;
            private int y;

            public ReturnEventArgs(int x, int y)
            {
                this.x = x;
                this.y = y;
            }

            public int X
            {
                get
                {
                    return x;
                }
            }

            public int Y
            {
                get
                {
                    return y;
                }
            }
        }

        Pen p = new Pen(Color.White, 3);
        Pen Yellow = new Pen(Color.Yellow, 3);
        Point[] DiamondPoints = new Point[4];
        Point[] DeltaDiamondPoints = new Point[3];
        /// <summary>
        /// Off-screen frame buffer; it starts at 100 by 100 and is replaced with one the size of
        /// the control on each resize.
        /// </summary>
        Bitmap MemBmp = new Bitmap(100, 100);
        Pen GridPen = new Pen(Color.DarkGreen, 1);
        Pen CrossPen = new Pen(Color.Yellow, 2);
        double MinX;
        double MaxX;
        SolidBrush BlackBrush = new SolidBrush(Color.Black);
        SolidBrush WhiteBrush = new SolidBrush(Color.White);
 
        /// <summary>
        /// True when the last mouse position was left or right of the plot area.
        /// </summary>
        bool OffTheGrid = true;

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
            // Grid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = Color.Black;
            this.Name = "Grid";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Grid_Paint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Grid_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Grid_MouseDown);
            this.Resize += new System.EventHandler(this.Grid_Resize);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Grid_MouseUp);
            this.ResumeLayout(false);

        }

		public Grid()
		{
            InitializeComponent();
            sfv = new StringFormat(StringFormatFlags.DirectionVertical);
            sfv.LineAlignment = StringAlignment.Center;
            sfv.Alignment = StringAlignment.Center;		
		}

        /// <summary>
        /// Ranges come from the field defaults: GridRangeY 0 - 125 = -125, GridRangeX 200,
        /// DataRangeX 200 and DataRangeY 90. They must be set before AllocateArrays, because
        /// InitializePoints maps X through them. Only trace 0 starts visible.
        /// </summary>
        public Grid(Control c)
        {
            InitializeComponent();
            this.Parent = c;
            GridRangeY = GridTop - GridBottom;
            GridRangeX = GridRight - GridLeft;
            DataRangeX = DataRight - DataLeft;
            DataRangeY = DataTop - DataBottom;
            DataVisible[0] = true;
            DataVisible[1] = false;
            DataVisible[2] = false;

            // 2000 points per trace; with DataRangeX 200, point i maps to pixel i, and indexes
            // above 200 clamp to GridRight.
            AllocateArrays(2000);
            TraceColor[0] = new Pen(Color.White);
            TraceColor[1] = new Pen(Color.FromArgb(96, 96, 255));
            TraceColor[2] = new Pen(Color.FromArgb(255, 96, 96));
            sfv = new StringFormat(StringFormatFlags.DirectionVertical);
            sfv.LineAlignment = StringAlignment.Center;
            sfv.Alignment = StringAlignment.Center;	
        }

        public Grid(Control c, ushort GridType)
        {
            InitializeComponent();
            this.Parent = c;
            this.GridType = GridType;
            GridRangeY = GridTop - GridBottom;
            GridRangeX = GridRight - GridLeft;
            DataRangeX = DataRight - DataLeft;
            DataRangeY = DataTop - DataBottom;
            DataVisible[0] = true;
            DataVisible[1] = false;
            DataVisible[2] = false;

            AllocateArrays(2000);

            // Trace 0 gets a 2 px pen for multipath and a 1 px pen for every other type.
            switch(this.GridType)
            {
                case GT_MULTIPATH:
                    TraceColor[0] = new Pen(Color.White,2);
                    break;

                case GT_DEFAULT:
                case GT_PERSISTANCE:
                case GT_HISTOGRAM:
                default:
                    TraceColor[0] = new Pen(Color.White);
                    break;
            }
            TraceColor[1] = new Pen(Color.FromArgb(96, 96, 255));
            TraceColor[2] = new Pen(Color.FromArgb(255, 96, 96));

        }

        /// <summary>
        /// Replaces only the pen of trace 0: yellow for multipath, white for persistence and
        /// histogram, and light green for anything else, including GT_DEFAULT. This overrides the 2
        /// px multipath pen that the constructor set.
        /// </summary>
        public void SetGridType(ushort GridType)
        {
            this.GridType = GridType;
            switch(this.GridType)
            {
                case GT_MULTIPATH:
                    TraceColor[0] = new Pen(Color.Yellow);
                    break;

                case GT_PERSISTANCE:
                case GT_HISTOGRAM:
                    TraceColor[0] = new Pen(Color.White);
                    break;

                default:
                    TraceColor[0] = new Pen(Color.FromArgb(128, 255, 128));
                    break;
            }

        }

        public ushort GetGridType()
        {
            return GridType;
        }

        public void TurnMarkerOn()
        {
            Marker = true;
        }

        public void TurnMarkerOff()
        {
            Marker = false;
        }

        public void TurnDeltaOn()
        {
            Delta = true;
        }

        public void TurnDeltaOff()
        {
            Delta = false;
        }

        /// <summary>
        /// The marker stores a pixel X converted now, so it stays at that pixel if the ranges or
        /// the control size change later; SetDelta and the highlight marks work the same way.
        /// </summary>
        public void SetMarker(uint frequency)
        {
            MarkerPoint.X = (int)DataToGridX(frequency);
        }

        public void SetMarkerY(short rssi)
        {
            MarkerPoint.Y= (int)DataToGridY(rssi);
        }
        
        /// <summary>
        /// Affects only the X label text drawn at columns 0, 5 and 10; point mapping uses DataLeft
        /// and DataRight instead.
        /// </summary>
        public void SetLegendRangeX(double min, double max)
        {
            MinX = min;
            MaxX = max;
        }

        public void SetDelta(uint frequency)
        {
            DeltaPoint.X = (int)DataToGridX(frequency);
        }

        public void SetDeltaY(short rssi)
        {
            DeltaPoint.Y = (int)DataToGridY(rssi);
        }
        
        /// <summary>
        /// trace must be 0, 1 or 2.
        /// </summary>
        public void SetDataVisibility(int trace, bool state)
        {
            DataVisible[trace] = state;
        }

        /// <summary>
        /// Grid_Resize overwrites these bounds with the 10% to 90% layout on the next resize.
        /// </summary>
        public void SetGridRangeX(uint left, uint right)
        {
            GridLeft = left;
            GridRight = right;
            GridRangeX = GridRight - GridLeft;
        }

        public void SetGridRangeY(int top, int bottom)
        {
            GridTop = top;
            GridBottom = bottom;
            GridRangeY = GridTop - GridBottom;
        }

        /// <summary>
        /// Reallocates every trace with DataRangeX + 1 points, one per integer position with both
        /// ends included, so 0 to 200 gives 201. All stored Y values are lost, and the new X
        /// positions come from the current grid range.
        /// </summary>
        public void SetDataRangeX(uint left, uint right)
        {
            DataLeft = left;
            DataRight = right;
            DataRangeX = DataRight - DataLeft;
            AllocateArrays(DataRangeX + 1);
        }

        /// <summary>
        /// Each trace gets new pts and Data arrays of the given size, and InitializePoints resets
        /// the points.
        /// </summary>
        void AllocateArrays(uint size)
        {
            for(int trace = 0; trace < 3; trace++)
            {
                pts[trace] = new Point[size];
                Data[trace] = new short[size];
                InitializePoints(trace);
            }
        }

        public void SetDataRangeY(int top, int bottom)
        {
            DataTop = top;
            DataBottom = bottom;
            DataRangeY = DataTop - DataBottom;
        }

        /// <summary>
        /// Left empty so the background is not erased before Grid_Paint, which fills and copies the
        /// whole MemBmp itself; this avoids flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Point i is placed at the pixel X of data position DataLeft + i and at GridBottom, so a
        /// trace that has not been fed draws as a flat line along the bottom edge.
        /// </summary>
        public void InitializePoints(int trace)
        {
            for(int i = 0; i < pts[trace].Length; i++)
            {
                pts[trace][i].X = (int)DataToGridX((uint)(i + DataLeft));
                pts[trace][i].Y = GridBottom;
            }
        }

        /// <summary>
        /// After a resize only X is re-mapped, and the Y values already fed stay; a trace whose
        /// array has not been allocated is skipped.
        /// </summary>
        public void InitializePointsX(int trace)
        {
            if(pts[trace] == null)
            {
                return;
            }
            for(int i = 0; i < pts[trace].Length; i++)
            {
                pts[trace][i].X = (int)DataToGridX((uint)(i + DataLeft));
            }
        }

        /// <summary>
        /// pos must be 0 to 14, the range Grid_Paint draws.
        /// </summary>
        public void SetTextLine(int pos, string s)
        {
            GridString[pos] = s;
        }

        public void MarkHighlightBegin(uint x)
        {
                HighlightBegin = (int)DataToGridX(x);
        }

        public void MarkHighlightEnd(uint x)
        {
            HighlightEnd = (int)DataToGridX(x);
        }

        /// <summary>
        /// Only Y changes here; X stays where InitializePoints or InitializePointsX put it. Values
        /// outside the data range are clipped to the grid edges by DataToGridY.
        /// </summary>
        public int SetPoint(int trace, uint index, uint x, int y)
        {
            pts[trace][index].Y = (int)DataToGridY(y);
            return 0;
        }

        /// <summary>
        /// Peak hold: a smaller pixel Y is higher on screen, so the point keeps the higher of its
        /// old and new values. Points start at GridBottom, so the first call always takes the new
        /// value. For example, a stored Y of 150 and a new mapping of 120 keep 120; a new mapping
        /// of 180 keeps 150.
        /// </summary>
        public int SetPointMax(int trace, uint index, uint x, int y)
        {
            pts[trace][index].Y = Math.Min((int)DataToGridY(y), pts[trace][index].Y);
            pts[trace][index].X = (int)DataToGridX(x);
            return 0;
        }

        /// <summary>
        /// Only queues a repaint; drawing happens later in Grid_Paint.
        /// </summary>
        public void Display()
        {
            this.Invalidate();
        }

        /// <summary>
        /// Linear map from data X to pixel X, clamped to 0..GridRight. With GridLeft 40, GridRight
        /// 360 and data 0..200, x = 100 gives 320 * 100 / 200 + 40 = 200.
        /// </summary>
        long DataToGridX(uint x)
        {
            int g = (int)(((GridRangeX) * (x - DataLeft)) / DataRangeX + GridLeft);
            return Math.Min(Math.Max(g, 0), GridRight);
        }

        /// <summary>
        /// With a negative GridRangeY, larger values sit higher. Height 250 gives GridTop 25,
        /// GridBottom 225 and a range of -200; with data -30..-120, y = -75 gives -200 * (-45) / 90
        /// + 25 = 125, the middle. Results are clamped to GridTop..GridBottom.
        /// </summary>
        short DataToGridY(int y)
        {
            //clip within range
            short g = (short)(((GridRangeY) * (y - DataTop )) / DataRangeY + GridTop);
            return (short)Math.Min(Math.Max(g, GridTop), GridBottom);
        }

        /// <summary>
        /// Inverse of DataToGridX, clamped to DataLeft..DataRight: with the same numbers, pixel 200
        /// gives 200 * (200 - 40) / 320 = 100. The unsigned subtraction needs x &gt;= GridLeft,
        /// which Grid_MouseMove checks first.
        /// </summary>
        long GridToDataX(uint x)
        {
            int g = (int)((DataRangeX) * (x - GridLeft) / GridRangeX + DataLeft);
            return Math.Min(Math.Max(g, DataLeft), DataRight);
        }

        /// <summary>
        /// Inverse of DataToGridY, clamped between DataBottom and DataTop: pixel 125 gives 90 * 100
        /// / (-200) - 30 = -75.
        /// </summary>
        long GridToDataY(uint y)
        {
            short g = (short)((DataRangeY) * (y - GridTop) / GridRangeY + DataTop);
            return (short)Math.Max(Math.Min(g, DataTop), DataBottom);
        }

        /// <summary>
        /// Draws legends, grid and labels, traces, info strings and markers into MemBmp in that
        /// order, so later items cover earlier ones, then copies the bitmap to the screen. The font
        /// and string format are created and disposed on every paint.
        /// </summary>
        private void Grid_Paint(object sender, PaintEventArgs e)
        {
            Font font = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold, GraphicsUnit.Point);
            StringFormat fmt = new StringFormat();
            RectangleF yLegend = new RectangleF();
            yLegend.X = 0;
            yLegend.Width = this.Width / 10;
            yLegend.Height = this.Height / 20;
            Graphics g = Graphics.FromImage(MemBmp);

            g.FillRectangle(BlackBrush, this.ClientRectangle);
            fmt.Alignment = StringAlignment.Center;
            fmt.LineAlignment = StringAlignment.Center;
            g.DrawString(TopLegendStr, font, WhiteBrush, TopLegendRect, fmt);
            g.DrawString(BottomLegendStr, font, WhiteBrush, BottomLegendRect, fmt);
            Draw.BoxRotatedText(g, LeftLegendStr, 90, font, WhiteBrush, LeftLegendRect);
            // Y labels are right-aligned, which puts them against the left edge of the grid.
            fmt.Alignment = StringAlignment.Far;




            // Clears the plot area, the middle 80% of the control in each direction.
            g.FillRectangle(BlackBrush, Width / 10, Height / 10, 8 * Width / 10, 8 * Height / 10);
            int x, y;
            int DataY = DataTop;
            // Column -1 is the label margin; columns 0 to 10 are the 11 vertical lines, spaced 8%
            // of Width apart from 10% to 90%.
            for (int i = -1; i < 11; i++)
            {
                x = Width / 10 + i * 8 * Width / 100;
                for (int j = 0; j <= 10; j++)
                {
                    y = Height / 10 + j * 8 * Height / 100;
                    //draw vertical labels
                    if (i == -1)
                    {
                        if (DrawYLegend)
                        {
                            // Each row steps one tenth of the data range: with -30 and -120, row 0
                            // shows -30, row 5 shows -75 and row 10 shows -120.
                            DataY = DataTop - j * (DataTop - DataBottom) / 10;
                            yLegend.Y = y - yLegend.Height / 2;
                            g.DrawString(DataY.ToString(), font, WhiteBrush, yLegend, fmt);
                        }
                    }
                    else
                    {
                        g.DrawLine(GridPen, x, Height / 10, x, 9 * Height / 10);
                        g.DrawLine(GridPen, Width / 10, y, 9 * Width / 10, y);

                    }
                }
                //draw horizontal labels
                if (DrawXLegend)
                {
                    // X labels appear only at the left edge, the middle and the right edge, with
                    // the value MinX + i tenths of (MaxX - MinX).
                    switch (i)
                    {
                        case 0:
                        case 5:
                        case 10:
                            double DataX = MinX + i * (MaxX - MinX) / 10;

                            // Labels sit just below the grid in a box a fifth of Width wide. The
                            // left one is near-aligned at GridLeft, the middle one is centred on
                            // its line, and the right one keeps Far alignment and ends at
                            // GridRight.
                            yLegend.Y = GridBottom;
                            yLegend.Width = this.Width / 5;
                            if (i == 0)
                            {
                                fmt.Alignment = StringAlignment.Near;
                                yLegend.X = GridLeft;
                            }
                            else if (i == 5)
                            {
                                fmt.Alignment = StringAlignment.Center;
                                yLegend.X = x - yLegend.Width / 2;
                            }
                            else
                            { 
                                yLegend.X = GridRight - 2 * this.Width / 10;
                            }
                            g.DrawString(DataX.ToString(), font, WhiteBrush, yLegend, fmt);
                            // Restores the width and Far alignment the label box started with.
                            yLegend.Width = this.Width / 10;
                            fmt.Alignment = StringAlignment.Far;
                            break;

                        default:
                            break;
                    }
                }
            }
            // Traces are drawn in index order, so trace 2 lies over 1 and 1 lies over 0; hidden
            // traces are skipped.
            for (int trace = 0; trace < 3; trace++)
            {
                if (DataVisible[trace])
                {
                    g.DrawLines(TraceColor[trace], pts[trace]);
                }
            }

            //draw info strings
            for (int i = 0; i < GT_MAX_STRINGS; i++)
            {
                if (GridString[i] != "")
                {
                    g.DrawString(GridString[i], font, WhiteBrush, GridLeft + 5, GridTop + (i - 1) * (GridBottom - GridTop) / 10);
                }
            }

            // A 12 by 12 px diamond whose bottom tip is at MarkerPoint, so it sits on top of the
            // traced point.
            if (Marker)
            {
                DiamondPoints[0].X = MarkerPoint.X;
                DiamondPoints[0].Y = MarkerPoint.Y - 12;

                DiamondPoints[1].X = MarkerPoint.X + 6;
                DiamondPoints[1].Y = MarkerPoint.Y - 6;

                DiamondPoints[2].X = MarkerPoint.X;
                DiamondPoints[2].Y = MarkerPoint.Y;

                DiamondPoints[3].X = MarkerPoint.X - 6;
                DiamondPoints[3].Y = MarkerPoint.Y - 6;

                g.DrawPolygon(Yellow, DiamondPoints);

            }
            // A downward-pointing triangle with its tip at DeltaPoint and a 12 px base 8 px above
            // it.
            if (Delta)
            {
                DeltaDiamondPoints[0].X = DeltaPoint.X;
                DeltaDiamondPoints[0].Y = DeltaPoint.Y;

                DeltaDiamondPoints[1].X = DeltaPoint.X + 6;
                DeltaDiamondPoints[1].Y = DeltaPoint.Y - 8;

                DeltaDiamondPoints[2].X = DeltaPoint.X - 6;
                DeltaDiamondPoints[2].Y = DeltaPoint.Y - 8;

                g.DrawPolygon(Yellow, DeltaDiamondPoints);

            }
            e.Graphics.DrawImage(MemBmp, 0, 0);
            g.Dispose();
            font.Dispose(); fmt.Dispose();
        }

        /// <summary>
        /// Outside GridLeft..GridRight only OffTheGrid is set, and the crosshair values keep their
        /// last values. Y is not range-checked here, but GridToDataY clamps it.
        /// </summary>
        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            CurrentX = e.X;
            CurrentY = e.Y;

            if (CurrentX < GridLeft || CurrentX > GridRight)
            {
                OffTheGrid = true;
                return;
            }
            OffTheGrid = false;
            
            CrosshairY_Value = (int)GridToDataY((uint)CurrentY);            
            CrosshairX_Value = (int)GridToDataX((uint)CurrentX);
        }

        private void Grid_Resize(object sender, EventArgs e)
        {
            // Skipped when either size is zero, for example when minimized, because a zero-size
            // Bitmap cannot be created. For 400 by 250 the grid becomes GridLeft 40, GridRight
            // 360, GridTop 25 and GridBottom 225.
            if (this.Width > 0 && this.Height > 0)
            {
                // The old bitmap is disposed before the new one replaces it.
                MemBmp.Dispose();
                MemBmp = new Bitmap(this.Width, this.Height);
                GridTop = this.Height / 10;
                GridBottom = 9 * this.Height / 10;
                GridLeft = (uint)(this.Width / 10);
                GridRight = (uint)(9 * this.Width / 10);
                GridRangeY = GridTop - GridBottom;
                GridRangeX = GridRight - GridLeft;
                // Stored Y pixels are not rescaled; only X is re-mapped.
                for (int trace = 0; trace < 3; trace++)
                {
                    InitializePointsX(trace);
                }
                // The top legend spans the grid width in the upper half of the top margin. The
                // bottom legend is Height / 20 tall and starts halfway between GridBottom and the
                // bottom edge, so at height 250 it starts at 237.
                TopLegendRect.Width = GridRangeX;
                TopLegendRect.X = GridLeft;
                TopLegendRect.Y = 0;			
                TopLegendRect.Height = GridTop / 2;			
                BottomLegendRect.Height = this.Height / 20;
                BottomLegendRect.Width = GridRangeX;
                BottomLegendRect.X = GridLeft;			
                BottomLegendRect.Y = (this.Height + GridBottom) / 2;
                // The left legend's width is the grid's pixel height and its height is half the
                // left margin; Grid_Paint passes it to Draw.BoxRotatedText with an angle of 90.
                LeftLegendRect.Width = Math.Abs(GridRangeY);
                LeftLegendRect.Height = GridLeft / 2;
                LeftLegendRect.X = 0;			
                LeftLegendRect.Y = GridBottom;
            }
        }

        /// <summary>
        /// Raised when the mouse is released more than 50 px to the right of where it was pressed
        /// (Direction 1) or more than 50 px to the left (Direction -1).
        /// </summary>
        public event SlideEventHandler Slide;

        public delegate void SlideEventHandler(object sender, SlideEventArgs e);

        public class SlideEventArgs : EventArgs
        {
            private int direction;

            public SlideEventArgs(int direction)
            {
                this.direction = direction;
            }

            public int Direction
            {
                get
                {
                    return this.direction;
                }
            }
        }

        protected virtual void OnSlide(SlideEventArgs e)
        {
            if (this.Slide != null)
            {
                this.Slide(this, e);
            }
        }

        int x1;
        int y1;
        int x2;
        int y2;
        bool Down = false;

        /// <summary>
        /// Records the press point that Grid_MouseUp compares against.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseEventArgs e)
        {
            Down = true;
            x1 = e.X;
            y1 = e.Y;
        }

        private void Grid_MouseUp(object sender, MouseEventArgs e)
        {
            Down = false;
            x2 = e.X;
            y2 = e.Y;

            // Drags of 50 px or less either way raise nothing, and vertical movement is not
            // considered.
            if(x2 - x1 > 50)
            {
                OnSlide(new SlideEventArgs(1));
            }
            else if (x2 - x1 < -50)
            {
                OnSlide(new SlideEventArgs(-1));
            }
        }

        protected virtual void OnReturn(ReturnEventArgs e)
        {
            Return(this, e);
        }
    }
}
