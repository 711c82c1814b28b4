/*
 * Checks the launcher's helper classes the way Form1 uses them; every test that creates controls
 * runs through Janela.NaThreadDaJanela, so all share one STA thread.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ZenreRo.Tests
{
	// As classes que o Form1 usa, do jeito que ele as usa
	public class ClassesTests
	{
		[Fact]
		public void ResourceManager_AchaOsBotoesEmbutidosENadaParaOQueFalta()
		{
			Image botoes = ResourceManager.LoadImage("botoes.png");
			Assert.Equal(new Size(200, 122), botoes.Size);
			// Names with no matching embedded resource make the loaders return null instead of
			// throwing.
			Assert.Null(ResourceManager.LoadImage("fundo.png"));
			Assert.Null(ResourceManager.LoadIcon("icone.ico"));
		}

		[Fact]
		public void Janela_TemTresBotoesComImagensDiferentes()
		{
			Janela.NaThreadDaJanela(() =>
			{
				using (Form1 form = new Form1())
				{
					// Pixel (5, 5) of each button image is sampled; three distinct colors mean
					// each button got its own image.
					var cores = Janela.Botoes(form).Select(b => ((Bitmap)b.Image).GetPixel(5, 5));
					Assert.Equal(3, cores.Distinct().Count());
				}
			});
		}

		[Fact]
		public void CategoryPanel_CliqueNoCabecalhoEscondeEMostraOConteudo()
		{
			Janela.NaThreadDaJanela(() =>
			{
				using (Form form = new Form())
				{
					Panel conteudo = new Panel();
					CategoryPanel categoria = new CategoryPanel("Eventos", Color.SteelBlue, conteudo);
					form.Controls.Add(categoria);
					form.Show();
					int aberta = categoria.Height;
					Label cabecalho = categoria.Controls.OfType<Label>().Single();
					// OnClick is protected, so reflection raises the header's Click handler
					// without a real mouse event.
					MethodInfo clique = typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance);

					clique.Invoke(cabecalho, new object[] { EventArgs.Empty });
					Assert.False(conteudo.Visible);
					// When closed, the panel keeps only the 30-pixel header height.
					Assert.Equal(cabecalho.Height, categoria.Height);

					clique.Invoke(cabecalho, new object[] { EventArgs.Empty });
					Assert.True(conteudo.Visible);
					Assert.Equal(aberta, categoria.Height);
				}
			});
		}

		[Fact]
		public void ToastNotification_FechaSozinhaAposADuracao()
		{
			Janela.NaThreadDaJanela(() =>
			{
				ToastNotification toast = new ToastNotification("Teste", 100);
				Assert.True(toast.Visible);
				// Pumps messages for at most 100 rounds of 20 ms, about two seconds, so the 100 ms
				// timer can tick and close the toast.
				for (int i = 0; i < 100 && !toast.IsDisposed; i++)
				{
					Application.DoEvents();
					Thread.Sleep(20);
				}
				Assert.True(toast.IsDisposed);
			});
		}
	}
}
