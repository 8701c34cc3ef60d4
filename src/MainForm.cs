using System;
using System.Windows.Forms;

namespace WiMax
{
	public class MainForm : Form
	{
		public MainForm()
		{
			this.Text = "WiMax";
		}
	}
}
