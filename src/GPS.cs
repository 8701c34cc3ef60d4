/*
 * Shows GPS readings as seven caption and text-box rows on the left half, with two pictures on the
 * right half. The constructor builds the rows and hides the Date and Visible ones. NewData formats
 * a GPSData record into the boxes by fixed index, so the row order in the constructor and in
 * NewData must match. The Resize handler lays rows and pictures out again from the new size once
 * all rows exist.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WiMax
{
    public class GPS : UserControl
    {
        GPSData data;
        private IContainer components = null;
        private PictureBox pbGlobe;
        private PictureBox pbSatellite;

        /// <summary>
        /// Row i of Caption and Text belong together: 0 latitude, 1 longitude, 2 date, 3 time, 4
        /// visible, 5 tracked, 6 status.
        /// </summary>
        public Label[] Caption = new Label[NUMFIELDS];
        public TextBox[] Text = new TextBox[NUMFIELDS];
        const int NUMFIELDS = 7;
        /// <summary>
        /// Rows are placed from the size InitializeComponent leaves; at 740 x 539, captions are 185
        /// wide, boxes start at 185 and are 123 wide, and rows are 67 high. The parent is set last,
        /// after every row exists.
        /// </summary>
        public GPS(Control c)
        {
            InitializeComponent();
            for (int ctr = 0; ctr < NUMFIELDS; ctr++)
            {
                Caption[ctr] = new Label();
                Caption[ctr].Parent = this;
                Caption[ctr].Visible = true;
                Caption[ctr].Enabled = true;

                Caption[ctr].Left = 0;
                Caption[ctr].Width = Width / 4;
                Caption[ctr].Top = (ctr) * Height / 8;
                Caption[ctr].Height = Height / 8;
                Caption[ctr].ForeColor = Color.White;

                    Text[ctr] = new TextBox();
                    Text[ctr].Parent = this;
                    Text[ctr].Visible = true;
                    Text[ctr].Enabled = true;
                    Text[ctr].Left = Width / 4;
                    Text[ctr].Width = Width / 6;
                    Text[ctr].Top = (ctr) * Height / 8;
                    Text[ctr].Height = Height / 8;
                switch (ctr)
                {
                    case 0:
                        Caption[ctr].Name = "lLatitude";
                        Caption[ctr].Text = "Latitude";
                        Text[ctr].Name = "tbLatitude";
                        break;
                    case 1:
                        Caption[ctr].Name = "lLongitude";
                        Caption[ctr].Text = "Longitude";
                        Text[ctr].Name = "tbLongitude";
                        break;
                    case 2:
                        Caption[ctr].Name = "lDate";
                        Caption[ctr].Text = "Date";
                        Text[ctr].Name = "tbDate";
                        Caption[ctr].Visible = false;
                        Text[ctr].Visible = false;//not enough room
                        break;
                    case 3:
                        Caption[ctr].Name = "lTime";
                        Caption[ctr].Text = "Time";
                        Text[ctr].Name = "tbTime";
                        break;
                    case 4:
                        Caption[ctr].Name = "lVisible";
                        Caption[ctr].Text = "Visible";
                        Text[ctr].Name = "tbVisible";
                        Caption[ctr].Visible = false;
                        Text[ctr].Visible = false;//not enough room
                        break;
                    case 5:
                        Caption[ctr].Name = "lTracked";
                        Caption[ctr].Text = "Tracked";
                        Text[ctr].Name = "tbTracked";
                        break;
                    case 6:
                        Caption[ctr].Name = "lStatus";
                        Caption[ctr].Text = "Status";
                        Text[ctr].Name = "tbStatus";
                        break;
                    default:
                        break;
                }
            }
            this.Parent = c;
        }

        public void NewData(GPSData data_in)
        {
            data = data_in;
            string sign;
            // Latitude shows LatDegrees as given, with the hemisphere taken from the LatitudeSign
            // flag. Longitude shows its magnitude, with E or W taken from its sign, so -122.5
            // becomes 122.50000 W.
            if (data.LatitudeSign != 0) sign = " S"; else sign = " N";
            Text[0].Text = ((data.LatDegrees).ToString("F5")) + sign;
            string ew;
            if (data.LonDegrees >= 0) ew = " E"; else ew = " W";
            Text[1].Text = (Math.Abs(data.LonDegrees)).ToString("F5") + ew;
            // Date is written month/day/year and time hh:mm:ss, with each two-digit part
            // zero-padded.
            Text[2].Text = (data.Month).ToString("D2") + "/" + (data.Day).ToString("D2") + "/" + (data.Year).ToString();
            Text[3].Text = (data.Hour).ToString("D2") + ":" + (data.Minute).ToString("D2") + ":" + (data.Second).ToString("D2");
            Text[4].Text = (data.VisSats).ToString();
            Text[5].Text = (data.TrkSats).ToString();
            // A 3D lock wins over a 2D lock when both flags are set.
            if (data.Lock3D)
            {
                Text[6].BackColor = Color.LightGreen;
                Text[6].Text = "3D LOCK";
            }
            else if (data.Lock2D)
            {
                Text[6].BackColor = Color.Yellow;
                Text[6].Text = "2D LOCK";
            }
            else
            {
                Text[6].BackColor = Color.Red;
                Text[6].Text = "UNLOCKED";
            }
            Invalidate();
        }

        /// <summary>
        /// Indexes Caption and Text, so it does nothing until the constructor has filled them:
        /// the autoscaling in InitializeComponent can resize the control before that.
        /// </summary>
        private void GPS_Resize(object sender, EventArgs e)
        {
            if (Text[NUMFIELDS - 1] == null) return;
            // The pictures fill the right half: the satellite takes the top fifth and the globe
            // the lower four fifths.
            pbGlobe.Left = this.Width / 2;
            pbGlobe.Width = this.Width / 2;
            pbGlobe.Top = this.Height / 5;
            pbGlobe.Height = 4 * this.Height / 5;

            pbSatellite.Left = this.Width / 2;
            pbSatellite.Width = this.Width / 2;
            pbSatellite.Top = 0;
            pbSatellite.Height = this.Height / 5;

            // Rows now step by Height/7 while staying Height/8 tall, so the seven rows span the
            // height; at Height 539 their tops fall at 0, 77, ... 462. Boxes become Width/5 wide.
            for (int ctr = 0; ctr < NUMFIELDS; ctr++)
            {
                Caption[ctr].Left = 0;
                Caption[ctr].Width = Width / 4;
                Caption[ctr].Top = ctr * Height / 7;
                Caption[ctr].Height = Height / 8;
                Text[ctr].Left = Width / 4;
                Text[ctr].Width = Width / 5;
                Text[ctr].Top = ctr * Height / 7;
                Text[ctr].Height = Height / 8;
            }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GPS));
            this.pbGlobe = new System.Windows.Forms.PictureBox();
            this.pbSatellite = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbGlobe)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbSatellite)).BeginInit();
            this.SuspendLayout();
            // 
            // pbGlobe
            // 
            this.pbGlobe.BackColor = System.Drawing.Color.Transparent;
            this.pbGlobe.Image = ((System.Drawing.Image)(resources.GetObject("pbGlobe.Image")));
            this.pbGlobe.Location = new System.Drawing.Point(343, 95);
            this.pbGlobe.Name = "pbGlobe";
            this.pbGlobe.Size = new System.Drawing.Size(800, 500);
            this.pbGlobe.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pbGlobe.TabIndex = 14;
            this.pbGlobe.TabStop = false;
            // 
            // pbSatellite
            // 
            this.pbSatellite.BackColor = System.Drawing.Color.Black;
            this.pbSatellite.Image = ((System.Drawing.Image)(resources.GetObject("pbSatellite.Image")));
            this.pbSatellite.Location = new System.Drawing.Point(343, 3);
            this.pbSatellite.Name = "pbSatellite";
            this.pbSatellite.Size = new System.Drawing.Size(394, 91);
            this.pbSatellite.TabIndex = 15;
            this.pbSatellite.TabStop = false;
            // 
            // GPS
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.pbSatellite);
            this.Controls.Add(this.pbGlobe);
            this.Name = "GPS";
            this.Size = new System.Drawing.Size(740, 539);
            this.Resize += new System.EventHandler(this.GPS_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.pbGlobe)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbSatellite)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
