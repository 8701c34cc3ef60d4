namespace WiMax
{
    partial class Parms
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Parms));
            this.b350 = new System.Windows.Forms.Button();
            this.b1000 = new System.Windows.Forms.Button();
            this.b875 = new System.Windows.Forms.Button();
            this.b700 = new System.Windows.Forms.Button();
            this.b500 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // b350
            // 
            this.b350.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.b350.Location = new System.Drawing.Point(12, 23);
            this.b350.Name = "b350";
            this.b350.Size = new System.Drawing.Size(250, 125);
            this.b350.TabIndex = 2;
            this.b350.Text = "3.5 MHz / 512 FFT";
            this.b350.UseVisualStyleBackColor = true;
            this.b350.Click += new System.EventHandler(this.b350_Click);
            // 
            // b1000
            // 
            this.b1000.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.b1000.Location = new System.Drawing.Point(172, 319);
            this.b1000.Name = "b1000";
            this.b1000.Size = new System.Drawing.Size(250, 125);
            this.b1000.TabIndex = 3;
            this.b1000.Text = "10 MHz / 1024 FFT";
            this.b1000.UseVisualStyleBackColor = true;
            this.b1000.Click += new System.EventHandler(this.b1000_Click);
            // 
            // b875
            // 
            this.b875.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.b875.Location = new System.Drawing.Point(333, 174);
            this.b875.Name = "b875";
            this.b875.Size = new System.Drawing.Size(250, 125);
            this.b875.TabIndex = 4;
            this.b875.Text = "8.75 MHz / 1024 FFT";
            this.b875.UseVisualStyleBackColor = true;
            this.b875.Click += new System.EventHandler(this.b875_Click);
            // 
            // b700
            // 
            this.b700.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.b700.Location = new System.Drawing.Point(12, 174);
            this.b700.Name = "b700";
            this.b700.Size = new System.Drawing.Size(250, 125);
            this.b700.TabIndex = 5;
            this.b700.Text = "7 MHz / 1024 FFT";
            this.b700.UseVisualStyleBackColor = true;
            this.b700.Click += new System.EventHandler(this.b700_Click);
            // 
            // b500
            // 
            this.b500.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.b500.Location = new System.Drawing.Point(333, 23);
            this.b500.Name = "b500";
            this.b500.Size = new System.Drawing.Size(250, 125);
            this.b500.TabIndex = 6;
            this.b500.Text = "5 MHz / 512 FFT";
            this.b500.UseVisualStyleBackColor = true;
            this.b500.Click += new System.EventHandler(this.b500_Click);
            // 
            // Parms
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(595, 456);
            this.ControlBox = false;
            this.Controls.Add(this.b500);
            this.Controls.Add(this.b700);
            this.Controls.Add(this.b875);
            this.Controls.Add(this.b1000);
            this.Controls.Add(this.b350);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Parms";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Bandwidth (MHz) / FFT Samples";
            this.TopMost = true;
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button b350;
        private System.Windows.Forms.Button b1000;
        private System.Windows.Forms.Button b875;
        private System.Windows.Forms.Button b700;
        private System.Windows.Forms.Button b500;
    }
}
