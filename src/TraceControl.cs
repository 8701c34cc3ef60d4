/*
 * A user control holding a 3 by 5 grid of ColorButtons, in which each of three columns picks one
 * of five modes for one trace. A click pops the other buttons in its column, stores the column's
 * mode in state and raises Return with a copy of the whole state array. SetMask pushes buttons to
 * match a given mode array without raising Return.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WiMax
{
	public class TraceControl : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Field initializers run before this body, so the arrays already exist. Button sizes come
		/// from the 240 by 60 size set by InitializeComponent, and Resize lays the buttons out
		/// again whenever the control's size changes.
		/// </summary>
		public TraceControl(Control c)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			this.Parent = c;
			this.Visible = true;
			this.Enabled = true;

			ChoiceText[0] = "LIVE";
			ChoiceText[1] = "PEAK";
			ChoiceText[2] = "AVG";
			ChoiceText[3] = "FRZ";
			ChoiceText[4] = "OFF";

			PushColor[0] = Color.FromArgb(0,192,0);
			PushColor[1] = Color.FromArgb(0,0,192);
			PushColor[2] = Color.FromArgb(192,0,0);

			PopColor[0] = Color.FromArgb(0,64,0);
			PopColor[1] = Color.FromArgb(0,0,64);
			PopColor[2] = Color.FromArgb(64,0,0);

			for(int k=0;k<5;k++)
			{
				for(int i=0;i<3;i++)
				{
					Choice[i,k] = new ColorButton();
					Choice[i,k].Parent = this;
					Choice[i,k].Left = 3+(i*(this.Width/3));
					Choice[i,k].Top = 3+(k*(this.Height/5));
					Choice[i,k].Width = this.Width/4;
					Choice[i,k].Height = this.Height/6;
					Choice[i,k].BackColor = PopColor[i];
					Choice[i,k].ForeColor = Color.White;
					Choice[i,k].PushColor = PushColor[i];
					Choice[i,k].PopColor = PopColor[i];
					Choice[i,k].Enabled = true;
					Choice[i,k].Visible = true;
					Choice[i,k].Text = ChoiceText[k];
					Choice[i,k].Type = 2;
					Choice[i,k].Click +=new EventHandler(TraceControl_Click);
					// Tag packs column and row as 256*column+row, so column 2, row 3 gives 515.
					Choice[i,k].Tag =256*i+k;
				}
			}

			// Only entries 0 to 2 belong to button columns; entries 3 and 4 are simply set to OFF.
			state[0] = STATE_LIVE;
			state[1] = STATE_OFF;
			state[2] = STATE_OFF;
			state[3] = STATE_OFF;
			state[4] = STATE_OFF;
		}

		ColorButton[,] Choice = new ColorButton[3,5];
		string[] ChoiceText = new string[5];
		Color[] PushColor = new Color[3];
		Color[] PopColor = new Color[3];

		byte[] state = new byte[5];

		/// <summary>
		/// Row k maps to mode STATE_LIVE-k, so row 0 is LIVE (4) and row 4 is OFF (0).
		/// </summary>
		public const int STATE_LIVE = 4;
		public const int STATE_PEAK = 3;
		public const int STATE_AVERAGE = 2;
		public const int STATE_FREEZE = 1;
		public const int STATE_OFF = 0;
		
		public class ReturnEventArgs : EventArgs
		{
			int decision;
			byte[] state = new byte[5];

			public ReturnEventArgs(int decision, byte[] state)
			{
				this.decision = decision;
				// Copies five entries, so later clicks do not change the state an already raised
				// argument reports.
				for(int i=0;i<5;i++)
					this.state[i] = state[i];
			}

			public int Decision
			{
				get { return decision; }
			}
			public byte[] State
			{
				get { return state; }
			}
		}

		public delegate void ReturnEventHandler(object sender, ReturnEventArgs e);

		public event ReturnEventHandler Return;

		protected virtual void OnReturn(ReturnEventArgs e)
		{
			Return(this,e);
		}

		public void SetMask(byte[] mask)
		{
			int column=0;
			try
			{
				for(column=0;column<3;column++)
				{
					state[column] = mask[column];
					// A mask value above 4 gives a negative row and throws. The catch then shows a
					// message naming the column that was reached.
					Choice[column,STATE_LIVE-state[column]].Push();
				}
			}
			catch
			{
				MessageBox.Show("SetMaskError"+column);
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// TraceControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Name = "TraceControl";
			this.Size = new System.Drawing.Size(240, 60);
			this.Resize += new System.EventHandler(this.TraceControl_Resize);
			this.ResumeLayout(false);

		}
		#endregion

		private void SetButtons()
		{

		}

		private void TraceControl_Click(object sender, EventArgs e)
		{
			ColorButton button = (ColorButton)sender;
			// Decoding 515 gives column 515/256 = 2 and row 515%256 = 3.
			int column = (int)(button.Tag)/256;
			int row = (int)(button.Tag)%256;

			for (int k=0;k<5;k++)
			{
				if (row != k)
					Choice[column,k].Pop();
			}

			state[column] = (byte)(STATE_LIVE-row);

			// This handler always reports Decision 1.
			OnReturn(new ReturnEventArgs(1,state));
		}

		private void TraceControl_Resize(object sender, EventArgs e)
		{
			for(int k=0;k<5;k++)
			{
				for(int i=0;i<3;i++)
				{
					Choice[i,k].Left = 7+(i*(this.Width/3));
					Choice[i,k].Top = 3+(k*(this.Height/5));
					Choice[i,k].Width = this.Width/4;
					Choice[i,k].Height = this.Height/6;
				}
			}
		}

	}
}
