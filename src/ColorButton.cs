using System;
using System.Drawing;
using System.Windows.Forms;

namespace WiMax
{
	//
	// Button drawn in PushColor when pushed and PopColor when not.
	// Type 0 is pushed only while pressed; Type 2 stays pushed after a click until Pop().
	//
	public class ColorButton : Button
	{
		public Color PushColor = Color.LightGreen;
		public Color PopColor = Color.Green;
		public int Type = 0;

		public ColorButton()
		{
			FlatStyle = FlatStyle.Flat;
		}
		public void Push()
		{
			BackColor = PushColor;
		}
		public void Pop()
		{
			BackColor = PopColor;
		}
		protected override void OnMouseDown(MouseEventArgs e)
		{
			Push();
			base.OnMouseDown(e);
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (Type == 0)
			{
				Pop();
			}
			base.OnMouseUp(e);
		}
		protected override void OnClick(EventArgs e)
		{
			if (Type == 2)
			{
				Push();
			}
			base.OnClick(e);
		}
	}
}
