/*
 * Shows a form where the user picks which channels to scan, with checkboxes for BG channels 1–14
 * and for the 5 GHz channels listed in AHBand. The form starts empty; the Load handler builds
 * every checkbox and button, then pre-checks the boxes for the channels already in
 * WiMax.FrequencyList. Group buttons only change checkbox states. Ok_Click then copies those
 * states into the public BGFrequencyList and AHFrequencyList arrays for the caller to read after
 * the form closes, while Cancel closes without writing them. The caller must therefore read the
 * result arrays only after the form has been shown and closed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WiMax
{
	/// <summary>
	/// InitializeComponent sets only the window properties and the Load hook, so the checkbox
	/// arrays and button fields stay null until ChannelDlg_Load has run.
	/// </summary>
	public class ChannelDlg : System.Windows.Forms.Form
	{
        /// <summary>
        /// Indexed directly by channel number 1–14. Slot 0 is never filled, which is why the array
        /// holds one more element than there are channels.
        /// </summary>
        private System.Windows.Forms.CheckBox[] bg_channels = new CheckBox[15];
        /// <summary>
        /// Indexed by position 1–23 in AHBand, not by channel number. Slot 0 is never filled.
        /// </summary>
        private System.Windows.Forms.CheckBox[] ah_channels = new CheckBox[24];

        /// <summary>
        /// Maps a position to its channel number. Entry 0 is a placeholder so positions line up
        /// with ah_channels. Positions 1–4, 5–8, 9–19 and 20–23 are the groups the UNII Lo, UNII
        /// Mid, All H and UNII Hi buttons select.
        /// </summary>
        private int[] AHBand = new int[] { 0,36,40,44,48,52,56,60,64,100,
            104,108,112,116,120,124,128,132,136,140,149,153,157,161};

        /// <summary>
        /// Maps a channel number back to its position. It is sized 162 so the highest channel, 161,
        /// is a valid index. ChannelDlg_Load fills it, for example AHBandReverse[100] = 9. Entries
        /// for numbers that are not in AHBand stay 0.
        /// </summary>
        private int[] AHBandReverse = new int[162];
        
        private ColorButton SelectBG;
        private ColorButton ClearBG;
        private ColorButton SelectUNIL;
        private ColorButton SelectUNIM;
        private ColorButton SelectUNIH;
        private ColorButton SelectA;
        private ColorButton SelectH;
        private ColorButton ClearAH;
        private ColorButton Ok;
        private ColorButton Cancel;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Written only by Ok_Click and indexed the same way as the checkbox arrays. Entry 0 is
        /// never set, and on a new dialog every entry starts false.
        /// </summary>
        public bool[] BGFrequencyList = new bool[15];
        public bool[] AHFrequencyList = new bool[24];
               
		public ChannelDlg()
		{
			InitializeComponent();
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			Close();
        }

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void ChannelDlg_Load(object sender, EventArgs e)
		{
            // One bold serif font is shared by all the checkboxes and by the SelectBG, ClearBG and
            // SelectA buttons. The other buttons keep the form's default font.
            Font f = new Font(FontFamily.GenericSerif, 18, FontStyle.Bold);
            BackColor = Color.LightGreen;
			
            // Lays the boxes out five per row, 100 pixels apart across and 35 down. Channel 7
            // gives i-1 = 6, so it lands in column 1, row 1, at Left 110, Top 65.
            for (int i = 1; i <= 14; i++)
            {
                this.bg_channels[i] = new CheckBox();
                this.bg_channels[i].Parent = this;
                this.bg_channels[i].Visible = true;
                this.bg_channels[i].Enabled = true;
                bg_channels[i].Checked = false;
                bg_channels[i].Font = f;
                bg_channels[i].Text = i.ToString();
                bg_channels[i].Left = 10 + (((i-1) % 5) * 100);
                bg_channels[i].Top = 30 + (((i-1) / 5) * 35);
                bg_channels[i].Height = 35;
                bg_channels[i].Width = 80;
            }

            SelectBG = new ColorButton();
            SelectBG.Parent = this;
            SelectBG.Left = 40; 
            SelectBG.Top = 150;
            SelectBG.Width = 170;
            SelectBG.Height = 30;
            SelectBG.Font = f;
            SelectBG.BackColor = Color.LightGreen;
            SelectBG.ForeColor = Color.White;
            SelectBG.PushColor = Color.LightGreen;
            SelectBG.PopColor = Color.Green;
            SelectBG.Enabled = true;
            SelectBG.Visible = true;
            SelectBG.Text = "Select All BG";
            SelectBG.Type = 0;
            SelectBG.Click += new EventHandler(SelectBG_Click);
            SelectBG.Tag = 1;

            ClearBG = new ColorButton();
            ClearBG.Parent = this;
            ClearBG.Left = 290; 
            ClearBG.Top = 150;
            ClearBG.Width = 170;
            ClearBG.Height = 30;
            ClearBG.Font = f;
            ClearBG.BackColor = Color.Pink;
            ClearBG.ForeColor = Color.White;
            ClearBG.PushColor = Color.Pink;
            ClearBG.PopColor = Color.Red;
            ClearBG.Enabled = true;
            ClearBG.Visible = true;
            ClearBG.Text = "Clear All BG";
            ClearBG.Type = 0;
            ClearBG.Click += new EventHandler(ClearBG_Click);
            ClearBG.Tag = 1;

            // Starts the AH grid at Top 200, below the BG checkboxes and their buttons, using the
            // same five-column layout. Position 23 (channel 161) gives i-1 = 22, so it lands in
            // column 2, row 4, at Left 210, Top 340.
            for (int i = 1; i <= 23; i++)
            {
                // The reverse table has to be filled here, before the pre-check loop at the end of
                // this method, because that loop finds AH checkboxes through it.
                AHBandReverse[AHBand[i]] = i;

                this.ah_channels[i] = new CheckBox();
                this.ah_channels[i].Parent = this;
                this.ah_channels[i].Visible = true;
                this.ah_channels[i].Enabled = true;
                ah_channels[i].Checked = false;
                ah_channels[i].Font = f;
                ah_channels[i].Text = AHBand[i].ToString();
                ah_channels[i].Left = 10 + (((i-1) % 5) * 100);
                ah_channels[i].Top = 200 + (((i-1) / 5) * 35);
                ah_channels[i].Height = 35;
                ah_channels[i].Width = 80;
            }

            // The five group buttons share one row at Top 380, 100 pixels apart, just below the
            // last AH row at Top 340.
            SelectA = new ColorButton();
            SelectA.Parent = this;
            SelectA.Left = 10; 
            SelectA.Top = 380;
            SelectA.Width = 80;
            SelectA.Height = 30;
            SelectA.Font = f;
            SelectA.BackColor = Color.LightGreen;
            SelectA.ForeColor = Color.White;
            SelectA.PushColor = Color.LightGreen;
            SelectA.PopColor = Color.Green;
            SelectA.Enabled = true;
            SelectA.Visible = true;
            SelectA.Text = "All A";
            SelectA.Type = 0;
            SelectA.Click += new EventHandler(SelectA_Click);
            SelectA.Tag = 1;

            SelectH = new ColorButton();
            SelectH.Parent = this;
            SelectH.Left = 110; 
            SelectH.Top = 380;
            SelectH.Width = 80;
            SelectH.Height = 30;
            SelectH.BackColor = Color.LightGreen;
            SelectH.ForeColor = Color.White;
            SelectH.PushColor = Color.LightGreen;
            SelectH.PopColor = Color.Green;
            SelectH.Enabled = true;
            SelectH.Visible = true;
            SelectH.Text = "All H";
            SelectH.Type = 0;
            SelectH.Click += new EventHandler(SelectH_Click);
            SelectH.Tag = 1;

            SelectUNIL = new ColorButton();
            SelectUNIL.Parent = this;
            SelectUNIL.Left = 210; 
            SelectUNIL.Top = 380;
            SelectUNIL.Width = 80;
            SelectUNIL.Height = 30;
            SelectUNIL.BackColor = Color.LightGreen;
            SelectUNIL.ForeColor = Color.White;
            SelectUNIL.PushColor = Color.LightGreen;
            SelectUNIL.PopColor = Color.Green;
            SelectUNIL.Enabled = true;
            SelectUNIL.Visible = true;
            SelectUNIL.Text = "UNII Lo";
            SelectUNIL.Type = 0;
            SelectUNIL.Click += new EventHandler(SelectUNIL_Click);
            SelectUNIL.Tag = 1;

            SelectUNIM = new ColorButton();
            SelectUNIM.Parent = this;
            SelectUNIM.Left = 310; 
            SelectUNIM.Top = 380;
            SelectUNIM.Width = 80;
            SelectUNIM.Height = 30;
            SelectUNIM.BackColor = Color.LightGreen;
            SelectUNIM.ForeColor = Color.White;
            SelectUNIM.PushColor = Color.LightGreen;
            SelectUNIM.PopColor = Color.Green;
            SelectUNIM.Enabled = true;
            SelectUNIM.Visible = true;
            SelectUNIM.Text = "UNII Mid";
            SelectUNIM.Type = 0;
            SelectUNIM.Click += new EventHandler(SelectUNIM_Click);
            SelectUNIM.Tag = 1;

            SelectUNIH = new ColorButton();
            SelectUNIH.Parent = this;
            SelectUNIH.Left = 410; 
            SelectUNIH.Top = 380;
            SelectUNIH.Width = 80;
            SelectUNIH.Height = 30;
            SelectUNIH.BackColor = Color.LightGreen;
            SelectUNIH.ForeColor = Color.White;
            SelectUNIH.PushColor = Color.LightGreen;
            SelectUNIH.PopColor = Color.Green;
            SelectUNIH.Enabled = true;
            SelectUNIH.Visible = true;
            SelectUNIH.Text = "UNII Hi";
            SelectUNIH.Type = 0;
            SelectUNIH.Click += new EventHandler(SelectUNIH_Click);
            SelectUNIH.Tag = 1;

            ClearAH = new ColorButton();
            ClearAH.Parent = this;
            ClearAH.Left = 10; 
            ClearAH.Top = 420;
            ClearAH.Width = 480;
            ClearAH.Height = 30;
            ClearAH.BackColor = Color.Pink;
            ClearAH.ForeColor = Color.White;
            ClearAH.PushColor = Color.Pink;
            ClearAH.PopColor = Color.Red;
            ClearAH.Enabled = true;
            ClearAH.Visible = true;
            ClearAH.Text = "Clear All AH";
            ClearAH.Type = 0;
            ClearAH.Click += new EventHandler(ClearAH_Click);
            ClearAH.Tag = 1;

            Ok = new ColorButton();
            Ok.Parent = this;
            Ok.Left = 50; 
            Ok.Top = 460;
            Ok.Width = 150;
            Ok.Height = 30;
            Ok.BackColor = Color.LightGreen;
            Ok.ForeColor = Color.White;
            Ok.PushColor = Color.LightGreen;
            Ok.PopColor = Color.Green;
            Ok.Enabled = true;
            Ok.Visible = true;
            Ok.Text = "Ok";
            Ok.Type = 0;
            Ok.Click += new EventHandler(Ok_Click);
            Ok.Tag = 1;

            Cancel = new ColorButton();
            Cancel.Parent = this;
            Cancel.Left = 300; 
            Cancel.Top = 460;
            Cancel.Width = 150;
            Cancel.Height = 30;
            Cancel.BackColor = Color.Pink;
            Cancel.ForeColor = Color.White;
            Cancel.PushColor = Color.Pink;
            Cancel.PopColor = Color.Red;
            Cancel.Enabled = true;
            Cancel.Visible = true;
            Cancel.Text = "Cancel";
            Cancel.Type = 0;
            Cancel.Click += new EventHandler(Cancel_Click);
            Cancel.Tag = 1;

            // Pre-checks the boxes from the current scan list. Each stored entry is converted to a
            // channel number. Channels up to 14 index bg_channels directly, and higher ones are
            // turned into a position through AHBandReverse. The loop expects every channel to be
            // 1–14 or one of the AHBand values.
            int channel;

            for (int i = 0; i < WiMax.FrequencyListLength; i++)
            {
                channel = WiMax.StepToChannel(WiMax.FrequencyList[i]);
                if (channel <= 14)
                {
                    bg_channels[channel].Checked = true;
                }
                else
                {
                    ah_channels[AHBandReverse[channel]].Checked = true;
                }
            }
		}

        /// <summary>
        /// Writes the state of every checkbox, checked or not, so the arrays reflect only the final
        /// selection. Cancelling skips this step, and the arrays keep whatever they held before.
        /// </summary>
        private void Ok_Click(object sender, System.EventArgs e)
        {
            for (int i = 1; i <= 14; i++)
            {
                if (bg_channels[i].Checked)
                {
                    BGFrequencyList[i] = true;
                }
                else
                {
                    BGFrequencyList[i] = false;
                }
            }
            for (int i = 1; i <= 23; i++)
            {
                if (ah_channels[i].Checked)
                {
                    AHFrequencyList[i] = true;
                }
                else
                {
                    AHFrequencyList[i] = false;
                }
            }

            Close();
        }

        /// <summary>
        /// Closes without writing BGFrequencyList or AHFrequencyList.
        /// </summary>
        private void Cancel_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Unchecks AH positions 1–23 and leaves the BG checkboxes as they are.
        /// </summary>
        private void ClearAH_Click(object sender, System.EventArgs e)
        {
            for (int i = 1; i <= 23; i++)
            {
                ah_channels[i].Checked = false;
            }
        }

        /// <summary>
        /// Positions 20–23 are channels 149, 153, 157 and 161. Like every select button, this one
        /// only adds checks and never clears boxes outside its group.
        /// </summary>
        private void SelectUNIH_Click(object sender, System.EventArgs e)
        {
            ah_channels[20].Checked = true;
            ah_channels[21].Checked = true;
            ah_channels[22].Checked = true;
            ah_channels[23].Checked = true;
        }

        /// <summary>
        /// Positions 5–8 are channels 52, 56, 60 and 64.
        /// </summary>
        private void SelectUNIM_Click(object sender, System.EventArgs e)
        {
            ah_channels[5].Checked = true;
            ah_channels[6].Checked = true;
            ah_channels[7].Checked = true;
            ah_channels[8].Checked = true;
        }

        /// <summary>
        /// Positions 1–4 are channels 36, 40, 44 and 48.
        /// </summary>
        private void SelectUNIL_Click(object sender, System.EventArgs e)
        {
            ah_channels[1].Checked = true;
            ah_channels[2].Checked = true;
            ah_channels[3].Checked = true;
            ah_channels[4].Checked = true;
        }

        /// <summary>
        /// Positions 9–19 are channels 100 through 140 in steps of 4.
        /// </summary>
        private void SelectH_Click(object sender, System.EventArgs e)
        {
            for (int i = 9; i <= 19; i++)
            {
                ah_channels[i].Checked = true;
            }
        }

        private void ClearBG_Click(object sender, System.EventArgs e)
        {
            for (int i = 1; i <= 14; i++)
            {
                bg_channels[i].Checked = false;
            }
        }

        /// <summary>
        /// Checks all 14 BG boxes. ClearBG_Click undoes this.
        /// </summary>
        private void SelectBG_Click(object sender, System.EventArgs e)
        {
            for (int i = 1; i <= 14; i++)
            {
                bg_channels[i].Checked = true;
            }
        }

        /// <summary>
        /// Checks the UNII Lo, Mid and Hi groups together (positions 1–8 and 20–23) and leaves
        /// positions 9–19 as they are.
        /// </summary>
        private void SelectA_Click(object sender, System.EventArgs e)
        {
            ah_channels[1].Checked = true;
            ah_channels[2].Checked = true;
            ah_channels[3].Checked = true;
            ah_channels[4].Checked = true;
            ah_channels[5].Checked = true;
            ah_channels[6].Checked = true;
            ah_channels[7].Checked = true;
            ah_channels[8].Checked = true;
            ah_channels[20].Checked = true;
            ah_channels[21].Checked = true;
            ah_channels[22].Checked = true;
            ah_channels[23].Checked = true;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Disposes the designer container only when called from Dispose(). The controls built
            // in the Load handler are children of the form, so base.Dispose disposes them.
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChannelDlg));
            SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(502, 498);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ChannelDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Choose Channels to Scan";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.ChannelDlg_Load);
            this.ResumeLayout(false);
            
        }
		#endregion
	}
}
