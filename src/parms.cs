using System;
using System.Drawing;
using System.Windows.Forms;

namespace WiMax
{
    public partial class Parms : Form
    {
        /// <summary>
        /// Codes: 1 = 5 MHz, 2 = 10 MHz, 3 = 7 MHz, 4 = 3.5 MHz, 5 = 8.75 MHz; the code order does
        /// not follow bandwidth order.
        /// </summary>
        public int Choice = 1;
        public Parms(int parm)
        {
            InitializeComponent();
            this.Choice = parm;

            // Highlights the current choice; an unknown code marks the 10 MHz button but leaves
            // Choice unchanged.
            switch (Choice)
            {
                case 4:
                    b350.BackColor = Color.LightBlue;
                    break;
                case 1:
                    b500.BackColor = Color.LightBlue;
                    break;
                case 3:
                    b700.BackColor = Color.LightBlue;
                    break;
                case 5:
                    b875.BackColor = Color.LightBlue;
                    break;
                case 2:
                    b1000.BackColor = Color.LightBlue;
                    break;
                default:
                    b1000.BackColor = Color.LightBlue;
                    break;
            }
        }

        /// <summary>
        /// Each button stores its code and closes; with no control box, picking a button is the
        /// only way out.
        /// </summary>
        private void b350_Click(object sender, EventArgs e)
        {
            Choice = 4;
            Close();
        }

        private void b500_Click(object sender, EventArgs e)
        {
            Choice = 1;
            Close();
        }

        private void b700_Click(object sender, EventArgs e)
        {
            Choice = 3;
            Close();
        }

        private void b875_Click(object sender, EventArgs e)
        {
            Choice = 5;
            Close();
        }

        private void b1000_Click(object sender, EventArgs e)
        {
            Choice = 2;
            Close();
        }
    }
}
