using System;
using System.Drawing;

namespace WiMax
{
	//
	// Drawing helpers: text turned counter-clockwise by angle degrees (90 reads upward),
	// and arrows (0 = right, 90 = up)
	//
	static class Draw
	{
		public static void RotatedText(Graphics g, string text, float angle, Font font, Brush brush, float x, float y)
		{
			g.TranslateTransform(x, y);
			g.RotateTransform(-angle);
			g.DrawString(text, font, brush, 0, 0);
			g.ResetTransform();
		}
		//
		// The box is laid out in the turned frame with its corner at (r.X, r.Y)
		//
		public static void BoxRotatedText(Graphics g, string text, float angle, Font font, Brush brush, RectangleF r)
		{
			StringFormat fmt = new StringFormat();
			fmt.Alignment = StringAlignment.Center;
			fmt.LineAlignment = StringAlignment.Center;
			g.TranslateTransform(r.X, r.Y);
			g.RotateTransform(-angle);
			g.DrawString(text, font, brush, new RectangleF(0, 0, r.Width, r.Height), fmt);
			g.ResetTransform();
		}
		public static void Arrow(Graphics g, double angle, Point from, int length, Color color)
		{
			Pen pen = new Pen(color, 2);
			double a = angle * Math.PI / 180;
			PointF to = new PointF((float)(from.X + length * Math.Cos(a)), (float)(from.Y - length * Math.Sin(a)));
			g.DrawLine(pen, from, to);
			// Two head strokes, 150 degrees either side of the line's direction
			for (int side = -1; side <= 1; side += 2)
			{
				double h = a + side * 5 * Math.PI / 6;
				g.DrawLine(pen, to, new PointF((float)(to.X + 8 * Math.Cos(h)), (float)(to.Y - 8 * Math.Sin(h))));
			}
			pen.Dispose();
		}
	}
}
