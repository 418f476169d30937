/*
 * Draws a skill as a name on the left and a filled bar on the right, with the number centred on
 * the bar. Every property setter invalidates the control, and the constructor's styles make
 * painting double-buffered and repeat it on resize.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuameMex.WinUI
{
	/// <summary>
	/// A labelled bar: the skill's name, then a bar filled to Value out of Maximum.
	/// </summary>
	public class SkillBar : Control
	{
		private string skillName = "";
		private int value;
		private int maximum = 100;
		private Color barColor = Color.Navy;

		public SkillBar()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
		}

		public string SkillName
		{
			get { return skillName; }
			set { skillName = value; Invalidate(); }
		}

		public int Value
		{
			get { return value; }
			set { this.value = value; Invalidate(); }
		}

		public int Maximum
		{
			get { return maximum; }
			set { maximum = value; Invalidate(); }
		}

		public Color BarColor
		{
			get { return barColor; }
			set { barColor = value; Invalidate(); }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// The label gets 110 pixels, or half the width on narrow controls.
			int labelWidth = Math.Min(110, Width / 2);
			Rectangle bar = new Rectangle(labelWidth, 2, Width - labelWidth - 1, Height - 4);
			TextRenderer.DrawText(e.Graphics, skillName, Font, new Rectangle(0, 0, labelWidth, Height), ForeColor, TextFormatFlags.VerticalCenter);
			// The value is clamped to 0..maximum and multiplied in long so it can't overflow; a
			// 189-pixel bar at 40 of 100 fills 75. A maximum of 0 or less shows an empty bar.
			int filled = maximum > 0 ? (int)((long)bar.Width * Math.Max(0, Math.Min(value, maximum)) / maximum) : 0;
			using (Brush b = new SolidBrush(barColor))
				e.Graphics.FillRectangle(b, bar.X, bar.Y, filled, bar.Height);
			e.Graphics.DrawRectangle(SystemPens.ControlDark, bar);
			// The number turns white once more than half the bar is filled, so it stands out on
			// the bar color.
			TextRenderer.DrawText(e.Graphics, value.ToString(), Font, bar, filled > bar.Width / 2 ? Color.White : ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
		}
	}
}
