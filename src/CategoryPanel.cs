using System.Drawing;
using System.Windows.Forms;

namespace ZenreRo
{
	// Categoria de notícias: cabeçalho colorido que mostra ou esconde o conteúdo ao ser clicado
	public class CategoryPanel : Panel
	{
		private const int ALTURA_CABECALHO = 30;
		private const int ALTURA_CONTEUDO = 110;

		private bool aberto = true; // Começa aberta

		public CategoryPanel(string title, Color color, Panel content)
		{
			this.BackColor = Color.FromArgb(35, 35, 40);
			this.Margin = new Padding(5, 5, 5, 0);

			Label header = new Label
			{
				Text = title,
				BackColor = color,
				ForeColor = Color.White,
				Font = new Font("Segoe UI", 10f, FontStyle.Bold),
				Dock = DockStyle.Top,
				Height = ALTURA_CABECALHO,
				TextAlign = ContentAlignment.MiddleLeft,
				Padding = new Padding(10, 0, 0, 0),
				Cursor = Cursors.Hand
			};
			header.Click += (s, e) =>
			{
				aberto = !aberto;
				content.Visible = aberto;
				AjustarAltura();
			};

			// O conteúdo ocupa o espaço abaixo do cabeçalho
			this.Controls.Add(content);
			this.Controls.Add(header);
			AjustarAltura();
		}

		// A altura da categoria acompanha o conteúdo aberto ou fechado
		private void AjustarAltura()
		{
			this.Height = ALTURA_CABECALHO + (aberto ? ALTURA_CONTEUDO : 0);
		}
	}
}
