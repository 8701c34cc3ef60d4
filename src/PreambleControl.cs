/*
 * Wraps a BarChart that fills the whole control and forwards per-index values to it in the color
 * of the current frequency-list entry. SetValue also marks in Hot each index of the current entry
 * that received a value above -100. This control invalidates the chart only in Commit, so a batch
 * of SetValue calls can be followed by one Commit.
 */
using WiMax;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WiMax
{
	/// <summary>
	/// Summary description for PreambleControl.
	/// </summary>
	public class PreambleControl : System.Windows.Forms.UserControl
	{
		private BarChart bc;
		private System.ComponentModel.IContainer components;
		private bool[,] Hot = new bool[WiMax.FREQUENCY_LIST_MAX, 114];
		public PreambleControl(Control c, Color clr)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			Parent = c;

			for(int i = 0; i < WiMax.FREQUENCY_LIST_MAX; i++)
			{
				for(int j = 0; j < 114; j++)
				{
					Hot[i, j] = false;
				}
			}
			bc = new BarChart(this, BarChart.CLR_BY_OWNER);
			bc.Left = 0;
			bc.Top = 0;
			bc.Width = Width;
			bc.Height = Height;
			bc.Visible = true;
			bc.Enabled = true;
		}

		private void PreambleControl_Resize(object sender, System.EventArgs e)
		{
			// Resize may fire before the constructor has created the chart, hence the null check.
			if(bc != null)
			{
				bc.Left = 0;
				bc.Top = 0;
				bc.Width = Width;
				bc.Height = Height;
			}
		}
		public void SetValue(uint i, double d)
		{
			if(d > -100)
			{
				Hot[WiMax.FrequencyListIndex, i] = true;
			}
			bc.SetValue(i, WiMax.FrequencyColor[WiMax.FrequencyListIndex], d);
		}
		public void Commit()
		{
			bc.Invalidate();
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
			this.SuspendLayout();
			//
			// PreambleControl
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Black;
			this.Name = "PreambleControl";
			this.Size = new System.Drawing.Size(294, 253);
			this.Resize += new System.EventHandler(this.PreambleControl_Resize);
			this.ResumeLayout(false);
		}
	}
}
