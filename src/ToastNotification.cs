using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZenreRo
{
	// Notificação pequena no canto da tela que se fecha sozinha após a duração (ms)
	public class ToastNotification : Form
	{
		private readonly Timer timer;

		public ToastNotification(string message, int duration)
		{
			this.FormBorderStyle = FormBorderStyle.None;
			this.ShowInTaskbar = false;
			this.TopMost = true;
			this.StartPosition = FormStartPosition.Manual;
			this.BackColor = Color.FromArgb(35, 35, 40);
			this.Size = new Size(280, 50);
			this.Padding = new Padding(1);

			Label lblMensagem = new Label
			{
				Text = message,
				ForeColor = Color.White,
				BackColor = Color.FromArgb(25, 25, 30),
				Font = new Font("Segoe UI", 10f),
				Dock = DockStyle.Fill,
				TextAlign = ContentAlignment.MiddleCenter
			};
			this.Controls.Add(lblMensagem);

			// Canto inferior direito da área de trabalho
			Rectangle area = Screen.PrimaryScreen.WorkingArea;
			this.Location = new Point(area.Right - this.Width - 20, area.Bottom - this.Height - 20);

			// Fecha sozinha após a duração
			timer = new Timer { Interval = Math.Max(1, duration) };
			timer.Tick += (s, e) =>
			{
				timer.Stop();
				this.Close();
			};
			this.FormClosed += (s, e) => timer.Dispose();

			this.Show();
			timer.Start();
		}

		// Não rouba o foco do launcher
		protected override bool ShowWithoutActivation => true;
	}
}
