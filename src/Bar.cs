/*
 * A thermometer-style control that fills a share of its area in the bar color in proportion to
 * Value between Min and Max, and draws a centered caption over it. Bar_Paint asks GetBarRect for
 * the filled part and GetFillRect for the rest, and the two rectangles together cover the control.
 * Flash starts a 250 ms timer whose ticks toggle FlashState and repaint. While the state is off,
 * the whole control is painted in the back color.
 */
using WiMax;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace WiMax
{
	/// <summary>
	/// Summary description for Bar.
	/// </summary>
	public class Bar : UserControl
	{
		//This is a thermometer like control
		const int FLASH_OFF = 0, FLASH_ON = 1;
		const int BAR_VERTICAL = 1, BAR_HORIZONTAL = 2;
		private short BarMin, BarMax = 100, BarValue;
		private Color BarColor = Color.Blue;
		private string BarText = "";
		private int BarDirection = BAR_HORIZONTAL;
		private bool FlashEnabled;
		private int FlashState = FLASH_ON;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Timer timer1;

		public Bar(Control c)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Setting Parent adds the bar to c's controls. The white back color replaces the black
			// one set in InitializeComponent.
			Parent = c;
			Visible = true;
			Enabled = true;
			BackColor = Color.White;
		}
		public Bar(Control c, Color bar_color, Color back_color)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			Parent = c;
			Visible = true;
			Enabled = true;
			BarColor = bar_color;
			BackColor = back_color;
		}
		public string Text
		{
			get{ return BarText; }
			set{ BarText = value; }
		}
		public bool Flash
		{
			get{ return FlashEnabled; }
			set{ FlashEnabled = value;
				if(FlashEnabled)
				{
					timer1.Enabled = true;
				}
				else
				{
					timer1.Enabled = false;
					// Forcing the state back on keeps the bar from staying hidden if the timer
					// stops mid-flash; the change shows at the next repaint.
					FlashState = FLASH_ON;
				}
			}
		}
		public short Min
		{
			get{ return BarMin; }
			set{ BarMin = value; }
		}
		public short Max
		{
			get{ return BarMax; }
			set{ BarMax = value; }
		}
		public short Value
		{
			get{ return BarValue; }
			set{
				// Clamped against the Min and Max in force now: with 0..100, setting 130 stores
				// 100 and -5 stores 0. Changing Min or Max later does not re-clamp a stored value.
				BarValue = Math.Max(Math.Min(BarMax, value), BarMin);
				Invalidate();
			}
		}
		public override Color ForeColor
		{
			get{ return BarColor; }
			set{ BarColor = value; }
		}
		/// <summary>
		/// Left empty because Bar_Paint fills every pixel itself, with either the bar plus its
		/// remainder or the whole area in the back color.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}
		public void SetVertical()
		{
			BarDirection = BAR_VERTICAL;
		}

		public void SetHorizontal()
		{
			BarDirection = BAR_HORIZONTAL;
		}

		private void Bar_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics gr = e.Graphics;
			Font fnt = new Font(FontFamily.GenericSansSerif, Math.Max(1, 2*Height/3), FontStyle.Bold);
			StringFormat fmt = new StringFormat();
			fmt.Alignment = StringAlignment.Center;
			fmt.LineAlignment = StringAlignment.Center;
			if(FlashState == FLASH_ON)
			{
				Rectangle br = GetBarRect();
				gr.FillRectangle(new SolidBrush(BarColor), br);
				Rectangle fr = GetFillRect();
				gr.FillRectangle(new SolidBrush(BackColor), fr);
				e.Graphics.DrawString(BarText, fnt, new SolidBrush(Color.White),
					new RectangleF(0, 0, Width, ((9*Height)/10)), fmt);
			}
			else
			{
				gr.FillRectangle(new SolidBrush(BackColor), new Rectangle(0, 0, Width, Height));
			}
		}
		private Rectangle GetBarRect()
		{
			int thickness;
			int range = 0;
			int top = 0;
			int left = 0;
			int width = 0;
			int height = 0;
			switch(BarDirection)
			{
				default:
					break;
				case BAR_HORIZONTAL:
					thickness = Width;
					range = (BarMax - BarMin);
					top = 0;
					left = 0;
					// Integer width of the filled part: Width 146, range 0..100 and Value 25 give
					// 146*25/100 = 36 pixels.
					width = (thickness*(BarValue-BarMin))/range;
					height = Height;
					break;
				case BAR_VERTICAL:
					// A negative thickness makes the bar grow upward from the bottom: Height 146
					// and Value 25 of 0..100 give top = -3650/100 + 146 = 110, and height 36.
					thickness = -Height;
					range = (BarMax - BarMin);
					top = (thickness*(BarValue-BarMin))/range + Height;
					left = 0;
					width = Width;
					height = Height - top;
					break;

			}
			return new Rectangle(left, top, width, height);
		}
		private Rectangle GetFillRect()
		{
			int thickness;
			int range = 0;
			int top = 0;
			int left = 0;
			int width = 0;
			int height = 0;
			switch(BarDirection)
			{
				default:
					break;
				case BAR_HORIZONTAL:
					thickness = Width;
					range = (BarMax - BarMin);
					// The remainder starts where the bar ends, so in the horizontal example it
					// spans x 36 to 146.
					left = (thickness*(BarValue-BarMin))/range;
					top = 0;
					width = Width - left;
					height = Height;
					break;
				case BAR_VERTICAL:
					// The unfilled remainder lies above the bar.
					thickness = -Height;
					range = (BarMax - BarMin);
					height = (thickness*(BarValue-BarMin))/range + Height;
					left = 0;
					width = Width;
					break;

			}
			return new Rectangle(left, top, width, height);
		}
		/// <summary>
		/// Each tick flips the state and repaints, so a flashing bar is shown for one 250 ms tick
		/// and hidden for the next.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			if(FlashState == FLASH_OFF)
			{
				FlashState = FLASH_ON;
			}
			else
			{
				FlashState = FLASH_OFF;
			}
			Invalidate();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			//
			// timer1
			//
			this.timer1.Interval = 250;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			//
			// Bar
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.Black;
			this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.Name = "Bar";
			this.Size = new System.Drawing.Size(146, 146);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.Bar_Paint);
			this.ResumeLayout(false);
		}
	}
}
