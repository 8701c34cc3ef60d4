/*
 * Dialog for typing a number on an on-screen keypad. Keypad presses edit the text of a display
 * label, and GetDouble parses that text once entry is finished.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace WiMax
{
    public partial class NumericEntry : Form
    {
        public NumericEntry()
        {
            InitializeComponent();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        public double GetDouble()
        {
            double d;
            // Invariant culture makes the point the decimal separator whatever the system locale,
            // matching the '.' the keypad inserts.
            bool ok = double.TryParse(this.lEntry.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
            if (ok)
            {
                return d;
            }
            else
            {
                // Empty or unparsable text, such as "" or a lone ".", yields 0.0, which cannot be
                // told apart from an entered zero.
                return 0.0;
            }
        }

        private void NumericEntry_Load(object sender, EventArgs e)
        {
            // The keypad is created here at Load, filling pNumPad, so its Action is handled only
            // once the form loads.
            this.np = new NumPad();
            this.np.BackColor = Color.Olive;
            this.np.ForeColor = Color.Olive;
            this.np.Parent = this.pNumPad;
            this.np.Dock = DockStyle.Fill;
            this.np.Enabled = true;
            this.np.Visible = true;
            this.np.Action += new NumPad.ActionEventHandler(this.np_Action);

        }

        private void np_Action(object sender, NumPad.ActionEventArgs e)
        {
            // Button values 0 through 9 are digits and are appended; anything else is handled by
            // the switch below.
            if (e.Button >= 0 && e.Button <= 9)
            {
                this.lEntry.Text += e.Button.ToString();
                return;
            }

            switch (e.Button)
            {
                case NumPad.Key.Point:
                    // Only one point is allowed, so "1.2" stays "1.2" when Point is pressed again.
                    if (this.lEntry.Text.Contains(".") == false)
                    {
                        this.lEntry.Text += '.';
                    }
                    break;
                case NumPad.Key.Backspace:
                    // Backspace on empty text does nothing.
                    if (this.lEntry.Text.Length > 0)
                    {
                        this.lEntry.Text = this.lEntry.Text.Remove(this.lEntry.Text.Length - 1);
                    }
                    break;
                case NumPad.Key.Clear:
                    this.lEntry.Text = "";
                    break;
                // OK closes with DialogResult.OK; Cancel just closes, so the entry is not taken.
                case NumPad.Key.OK:
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                    break;
                case NumPad.Key.Cancel:
                    this.Close();
                    break;
            }
        }


    }

}
