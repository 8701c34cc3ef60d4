/*
 * A user control that shows one frequency in a bordered box and reports clicks on it. Each setter
 * stores a value and calls Invalidate, and the paint handler redraws everything from those stored
 * fields, so settings may be changed in any order. A click sends the stored frequency to any
 * Select handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WiMax
{
	//
	// One box of a FrequencyScan: filled with its colour when selected (Set), black with its
	// colour on the border and text when not (Clear). A click raises Select with its frequency.
	//
	public class FrequencyBox : UserControl
	{
		Color BoxColor = Color.Blue;
		Color TextColor = Color.White;
		double Frequency = 0;
		bool Selected = false;

		public FrequencyBox()
		{
			this.BackColor = Color.Black;
			this.Paint += new PaintEventHandler(this.FrequencyBox_Paint);
			this.Click += new EventHandler(this.FrequencyBox_Click);
		}
		public void SetColors(Color clr)
		{
			BoxColor = clr;
			Invalidate();
		}
		public void SetTextColor(Color clr)
		{
			TextColor = clr;
			Invalidate();
		}
		public void SetFrequency(double frequency)
		{
			Frequency = frequency;
			Invalidate();
		}
		public void Set()
		{
			Selected = true;
			Invalidate();
		}
		public void Clear()
		{
			Selected = false;
			Invalidate();
		}

		private void FrequencyBox_Paint(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			StringFormat fmt = new StringFormat();
			fmt.Alignment = StringAlignment.Center;
			fmt.LineAlignment = StringAlignment.Center;
			// The text height is a quarter of the control height in pixels. Math.Max keeps it at
			// least 1, because a control under 4 pixels high would otherwise ask Font for size 0,
			// which it rejects.
			Font font = new Font(FontFamily.GenericSansSerif, Math.Max(1, Height / 4), FontStyle.Bold, GraphicsUnit.Pixel);
			g.FillRectangle(new SolidBrush(Selected ? BoxColor : Color.Black), ClientRectangle);
			// A 4-pixel pen is centred on its path, so with a 2-pixel inset the border runs from
			// each edge of the control 4 pixels inward.
			g.DrawRectangle(new Pen(BoxColor, 4), 2, 2, Width - 4, Height - 4);
			// One decimal place is shown, so 3500 is drawn as "3500.0".
			g.DrawString(Frequency.ToString("F1"), font, new SolidBrush(Selected ? TextColor : BoxColor), ClientRectangle, fmt);
		}

		private void FrequencyBox_Click(object sender, EventArgs e)
		{
			// The null check covers a box with no Select subscriber.
			if (Select != null)
				Select(this, new SelectEventArgs(Frequency));
		}

		public delegate void SelectEventHandler(object sender, SelectEventArgs e);
		/// <summary>
		/// The new keyword hides Control.Select(). A call through a FrequencyBox reference reaches
		/// this event, while a call through a Control reference still reaches the base method.
		/// </summary>
		public new event SelectEventHandler Select;

		public class SelectEventArgs : EventArgs
		{
			private double frequency;

			public SelectEventArgs(double frequency)
			{
				this.frequency = frequency;
			}

			public double Frequency { get { return this.frequency; } }
		}
	}
}
