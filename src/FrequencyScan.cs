/*
 * Shows a row of frequency boxes, one for each entry in the shared WiMax frequency list. It
 * highlights the currently selected entry and passes box clicks on as its own Action event,
 * carrying the chosen frequency. The constructor builds all MAX_FREQUENCIES boxes once.
 * UpdateFrequencies then shows and labels only the first FrequencyListLength of them and hides the
 * rest. Both UpdateFrequencies and the Resize handler split the control's width evenly among the
 * visible boxes. UpdateIndex moves the highlight to WiMax.FrequencyListIndex, so it should be
 * called after that index changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WiMax
{
    public class FrequencyScan : UserControl
    {
        const int MAX_FREQUENCIES = WiMax.MAX_FREQUENCIES;
        /// <summary>
        /// Index of the highlighted box; it starts at 0 to match the box the constructor sets.
        /// </summary>
        int CurrentIndex = 0;
        /// <summary>
        /// Number of visible boxes used for layout; it stays 4 until UpdateFrequencies reads the
        /// real list length.
        /// </summary>
        int NumFrequencies = 4;
        FrequencyBox[] fb = new FrequencyBox[MAX_FREQUENCIES];

        private System.ComponentModel.IContainer components = null;

        public FrequencyScan(Control c, Color clr)
        {
            InitializeComponent();

            this.Parent = c;

            for (int i = 0; i < MAX_FREQUENCIES; i++)
            {
                this.fb[i] = new FrequencyBox();
                this.fb[i].Parent = this;
                this.fb[i].SetColors(WiMax.FrequencyColor[i]);
                this.fb[i].Select += new FrequencyBox.SelectEventHandler(this.FrequencyBox_Select);
                if (i == this.CurrentIndex)
                {
                    this.fb[i].Set();
                }
                else
                {
                    this.fb[i].Clear();
                }

                // Every fourth box (indexes 3, 7, 11, ...) gets black text and the others get
                // white.
                if (i % 4 != 3)
                {
                    this.fb[i].SetTextColor(Color.White);
                }
                else
                {
                    this.fb[i].SetTextColor(Color.Black);
                }
            }

        }

        private void FrequencyBox_Select(object sender, FrequencyBox.SelectEventArgs e)
        {
            this.OnAction(new ActionEventArgs(e.Frequency));
        }

        private void FrequencyScan_Resize(object sender, EventArgs e)
        {
            for (int i = 0; i < this.NumFrequencies; i++)
            {
                // Empty slots are skipped rather than dereferenced.
                if (this.fb[i] != null)
                {
                    this.fb[i].Top = 0;
                    // Multiplying before dividing spreads the rounding: with Width 714 and 4 boxes
                    // the lefts are 0, 178, 357 and 535, and each box is 178 wide.
                    this.fb[i].Left = i * this.Width / this.NumFrequencies;
                    this.fb[i].Height = this.Height;
                    this.fb[i].Width = this.Width / this.NumFrequencies;
                }
            }
        }

        public void UpdateFrequencies()
        {
            this.NumFrequencies = WiMax.FrequencyListLength;
            for (int i = 0; i < this.NumFrequencies; i++)
            {
                if (this.fb[i] != null)
                {
                    this.fb[i].Visible = true;
                    this.fb[i].Enabled = true;
                    this.fb[i].Top = 0;
                    this.fb[i].Left = i * this.Width / this.NumFrequencies;
                    this.fb[i].Height = this.Height;
                    this.fb[i].Width = this.Width / this.NumFrequencies;
                    // List values are scaled by 0.05 for display, so 2000 shows as 100.
                    this.fb[i].SetFrequency(WiMax.FrequencyList[i] * 0.05);
                }
            }
            // Boxes past the list length are hidden and disabled so they neither show nor raise
            // Select; with a length of zero every box is hidden and no division runs.
            for (int i = this.NumFrequencies; i < MAX_FREQUENCIES; i++)
            {
                if (this.fb[i] != null)
                {
                    this.fb[i].Visible = false;
                    this.fb[i].Enabled = false;
                }
            }
        }

        public void UpdateIndex()
        {
            // The old box must be cleared before CurrentIndex is overwritten, or it would stay
            // highlighted alongside the new one.
            this.fb[this.CurrentIndex].Clear();
            this.CurrentIndex = WiMax.FrequencyListIndex;
            this.fb[this.CurrentIndex].Set();
        }

        #region Events
        public delegate void ActionEventHandler(object sender, ActionEventArgs e);
        public event ActionEventHandler Action;

        public class ActionEventArgs : EventArgs
        {
            private double frequency;

            public ActionEventArgs(double frequency)
            {
                this.frequency = frequency;
            }

            public double Frequency { get { return this.frequency; } }
        }

        protected virtual void OnAction(ActionEventArgs e)
        {
            // With no subscriber the click is simply dropped.
            if (Action != null)
                Action(this, e);
        }

        #endregion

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
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Name = "FrequencyScan";
            this.Size = new System.Drawing.Size(714, 85);
            this.Resize += new System.EventHandler(this.FrequencyScan_Resize);
            this.ResumeLayout(false);
        }

    }

}
