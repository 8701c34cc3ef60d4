/*
 * A keypad control that makes one button per non-negative KeyLayout entry and tags it with its
 * code. Buttons get their places only on Resize, as a 4x4 grid filling the control. Any key click
 * raises Action with the tagged code; the control keeps no typed value itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WiMax
{
	//
	// Keypad filling its parent: digits, point, backspace, clear, OK and cancel.
	// Each key raises Action with its Button code: 0-9 for digits, else a Key constant.
	//
	public class NumPad : UserControl
	{
		public static class Key
		{
			public const int Point = 10;
			public const int Backspace = 11;
			public const int Clear = 12;
			public const int OK = 13;
			public const int Cancel = 14;
		}

		// Four rows of four keys; -1 leaves a place empty
		static readonly int[] KeyLayout = new int[] {	7, 8, 9, Key.Backspace,
													4, 5, 6, Key.Clear,
													1, 2, 3, Key.OK,
													0, Key.Point, -1, Key.Cancel };
		/// <summary>
		/// Names is indexed by code minus 10, so Point (10) is "." and Cancel (14) is "CANCEL". Its
		/// order must follow the Key constants.
		/// </summary>
		static readonly string[] Names = new string[] { ".", "<-", "CLR", "OK", "CANCEL" };
		/// <summary>
		/// One slot per layout place. The empty place stays null and is skipped on resize.
		/// </summary>
		Button[] Keys = new Button[16];

		public NumPad()
		{
			for (int i = 0; i < KeyLayout.Length; i++)
			{
				if (KeyLayout[i] < 0)
					continue;
				Keys[i] = new Button();
				Keys[i].Parent = this;
				Keys[i].Font = new Font(FontFamily.GenericSansSerif, 16, FontStyle.Bold);
				Keys[i].BackColor = Color.DarkGoldenrod;
				Keys[i].ForeColor = Color.White;
				Keys[i].Text = KeyLayout[i] < 10 ? KeyLayout[i].ToString() : Names[KeyLayout[i] - 10];
				// The code stored in Tag is unboxed back to int by Key_Click.
				Keys[i].Tag = KeyLayout[i];
				Keys[i].Click += new EventHandler(this.Key_Click);
			}
			// Keys have no bounds until the first Resize.
			this.Resize += new EventHandler(this.NumPad_Resize);
		}

		private void NumPad_Resize(object sender, EventArgs e)
		{
			for (int i = 0; i < Keys.Length; i++)
			{
				if (Keys[i] != null)
				{
					// Column is i % 4 and row is i / 4. For example, i 11 (OK) with Width 200 sits
					// at x 150. Multiplying before dividing keeps rounding from adding up across
					// columns.
					Keys[i].SetBounds((i % 4) * Width / 4, (i / 4) * Height / 4, Width / 4, Height / 4);
				}
			}
		}

		private void Key_Click(object sender, EventArgs e)
		{
			if (Action != null)
				Action(this, new ActionEventArgs((int)((Button)sender).Tag));
		}

		public delegate void ActionEventHandler(object sender, ActionEventArgs e);
		public event ActionEventHandler Action;

		public class ActionEventArgs : EventArgs
		{
			private int button;

			public ActionEventArgs(int button)
			{
				this.button = button;
			}

			public int Button { get { return this.button; } }
		}
	}
}
