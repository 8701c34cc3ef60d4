/*
 * A dialog with one button per bandwidth and FFT size. It highlights the button for the code
 * passed in, and a click stores that button's code in Choice and closes the form, so Choice holds
 * the selection afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WiMax
{
    public partial class Parms : Form
    {
        /// <summary>
        /// One of the WiMax.BW_ codes; the code order does not follow bandwidth order.
        /// </summary>
        public int Choice = WiMax.BW_5000;
        public Parms(int parm)
        {
            InitializeComponent();
            this.Choice = parm;

            // A code that matches no case still highlights the 10 MHz button, but Choice keeps the
            // unmatched value until a button is clicked.
            switch (Choice)
            {
                case WiMax.BW_3500:
                    b350.BackColor = Color.LightBlue;
                    break;
                case WiMax.BW_5000:
                    b500.BackColor = Color.LightBlue;
                    break;
                case WiMax.BW_7000:
                    b700.BackColor = Color.LightBlue;
                    break;
                case WiMax.BW_8750:
                    b875.BackColor = Color.LightBlue;
                    break;
                case WiMax.BW_10000:
                    b1000.BackColor = Color.LightBlue;
                    break;
                default:
                    b1000.BackColor = Color.LightBlue;
                    break;
            }
        }

        /// <summary>
        /// Each handler sets Choice before calling Close, so the value is in place once the form
        /// has closed.
        /// </summary>
        private void b350_Click(object sender, EventArgs e)
        {
            Choice = WiMax.BW_3500;
            Close();
        }

        private void b500_Click(object sender, EventArgs e)
        {
            Choice = WiMax.BW_5000;
            Close();
        }

        private void b700_Click(object sender, EventArgs e)
        {
            Choice = WiMax.BW_7000;
            Close();
        }

        private void b875_Click(object sender, EventArgs e)
        {
            Choice = WiMax.BW_8750;
            Close();
        }

        private void b1000_Click(object sender, EventArgs e)
        {
            Choice = WiMax.BW_10000;
            Close();
        }
    }
}
