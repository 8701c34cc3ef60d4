using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WiMax
{
    public partial class NumericEntry
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(NumericEntry));
            this.lEntry = new Label();
            this.pNumPad = new Panel();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.lEntry.BackColor = Color.White;
            this.lEntry.Font = new Font("Microsoft Sans Serif", 48f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lEntry.ForeColor = Color.FromArgb(64, 64, 0);
            this.lEntry.Location = new Point(29, 24);
            this.lEntry.Name = "lEntry";
            this.lEntry.Size = new Size(377, 80);
            this.lEntry.TabIndex = 0;
            this.lEntry.TextAlign = ContentAlignment.MiddleRight;
            this.pNumPad.BackColor = Color.DarkGoldenrod;
            this.pNumPad.Location = new Point(427, 24);
            this.pNumPad.Name = "pNumPad";
            this.pNumPad.Size = new Size(361, 306);
            this.pNumPad.TabIndex = 1;
            this.btnCancel.BackColor = Color.DarkGoldenrod;
            this.btnCancel.Font = new Font("Microsoft Sans Serif", 24f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.btnCancel.Location = new Point(312, 351);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(194, 104);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "CANCEL";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(64, 64, 0);
            this.ClientSize = new Size(804, 484);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.pNumPad);
            this.Controls.Add(this.lEntry);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "NumericEntry";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "NumericEntry";
            this.Load += new EventHandler(this.NumericEntry_Load);
            this.ResumeLayout(false);
        }

        #endregion

        #region UI Components
        private Label lEntry;
        private Panel pNumPad;
        private Button btnCancel;
        #endregion

        NumPad np;

    }
}
