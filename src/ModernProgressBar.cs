/*
 * Draws a flat progress bar entirely in OnPaint. Setting Value clamps it to 0–100 and queues a
 * repaint, and each paint clears the background, fills a blue strip from the left and centers the
 * percentage text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZenreRo
{
	// Barra de progresso plana nas cores do launcher
	public class ModernProgressBar : Control
	{
		private int value;

		public ModernProgressBar()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
					 ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
			this.Height = 22; // Altura própria (a linha do layout é AutoSize)
			this.BackColor = Color.FromArgb(35, 35, 40);
			this.ForeColor = Color.White;
			this.Font = new Font("Segoe UI", 8.5f, FontStyle.Bold);
		}

		// Progresso de 0 a 100
		public int Value
		{
			get { return value; }
			set
			{
				// Out-of-range input is clamped, so 150 stores 100 and -5 stores 0.
				this.value = Math.Max(0, Math.Min(100, value));
				Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.Clear(this.BackColor);

			// Parte preenchida em azul
			int largura = this.ClientSize.Width * value / 100;
			// The filled width uses integer math, so value 37 on a 200-pixel bar fills 200*37/100
			// = 74 pixels.
			using (Brush brush = new SolidBrush(Color.FromArgb(41, 128, 185)))
			{
				e.Graphics.FillRectangle(brush, 0, 0, largura, this.ClientSize.Height);
			}

			TextRenderer.DrawText(e.Graphics, $"{value}%", this.Font, this.ClientRectangle, this.ForeColor,
				TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
		}
	}
}
