/*
 * A dialog collects a registration code in three text boxes. Focus moves on after four characters
 * in each of the first two boxes, the button closes the form, and GetCode joins the parts.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WiMax
{
    public class Register : Form
    {
        private IContainer components = null;
        private Button btnRegister;
        private TextBox tbCode1;
        private TextBox tbCode2;
        private TextBox tbCode3;

        public Register()
        {
            InitializeComponent();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Register));
            this.btnRegister = new System.Windows.Forms.Button();
            this.tbCode1 = new System.Windows.Forms.TextBox();
            this.tbCode2 = new System.Windows.Forms.TextBox();
            this.tbCode3 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnRegister
            // 
            this.btnRegister.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRegister.Location = new System.Drawing.Point(154, 91);
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Size = new System.Drawing.Size(100, 23);
            this.btnRegister.TabIndex = 0;
            this.btnRegister.Text = "Register";
            this.btnRegister.UseVisualStyleBackColor = true;
            this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
            // 
            // tbCode1
            // 
            this.tbCode1.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbCode1.Location = new System.Drawing.Point(28, 32);
            this.tbCode1.Name = "tbCode1";
            this.tbCode1.Size = new System.Drawing.Size(100, 29);
            this.tbCode1.TabIndex = 1;
            this.tbCode1.TextChanged += new System.EventHandler(this.tbCode1_TextChanged);
            // 
            // tbCode2
            // 
            this.tbCode2.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbCode2.Location = new System.Drawing.Point(154, 32);
            this.tbCode2.Name = "tbCode2";
            this.tbCode2.Size = new System.Drawing.Size(100, 29);
            this.tbCode2.TabIndex = 2;
            this.tbCode2.TextChanged += new System.EventHandler(this.tbCode2_TextChanged);
            // 
            // tbCode3
            // 
            this.tbCode3.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbCode3.Location = new System.Drawing.Point(280, 32);
            this.tbCode3.Name = "tbCode3";
            this.tbCode3.Size = new System.Drawing.Size(100, 29);
            this.tbCode3.TabIndex = 3;
            // 
            // Register
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(408, 150);
            this.Controls.Add(this.tbCode3);
            this.Controls.Add(this.tbCode2);
            this.Controls.Add(this.tbCode1);
            this.Controls.Add(this.btnRegister);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Register";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Register";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void tbCode1_TextChanged(object sender, EventArgs e)
        {
            if (tbCode1.Text.Length == 4) tbCode2.Focus();
        }

        private void tbCode2_TextChanged(object sender, EventArgs e)
        {
            if (tbCode2.Text.Length == 4) tbCode3.Focus();
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Joins the parts with hyphens as typed, without checking their length; for example, ABCD,
        /// EFGH and IJ give ABCD-EFGH-IJ.
        /// </summary>
        public string GetCode()
        {
            return tbCode1.Text + "-" + tbCode2.Text + "-" + tbCode3.Text; ;
        }
    }
}
