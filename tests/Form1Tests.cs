/*
 * Drives Form1 through Janela against the stub server and checks the news categories, how the
 * version check gates the buttons, the update download, the repair prompt for a missing game file
 * and the launch of each executable. Expected values come from the files under stubs/update.
 * Outcomes are judged by the message-box titles that Janela records.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ZenreRo.Tests
{
	// Os trabalhos do launcher pelo Form1, como o Main o monta, contra o servidor substituto
	public class Form1Tests
	{
		/// <summary>
		/// Giving the local folder this same version means no update is offered.
		/// </summary>
		private static readonly string versaoServidor = File.ReadAllText(Path.Combine(Janela.Stubs, "update", "versao.txt")).Trim();
		private static readonly string[] ambosJogos = { "gameExeOpengl", "gameExeDx9" };

		[Fact]
		public void Noticias_UmaCategoriaPorItemOuOErroSemServidor()
		{
			var titulos = JObject.Parse(File.ReadAllText(Path.Combine(Janela.Stubs, "update", "news.json")))["news"]
				.Select(n => (string)n["title"]).ToList();
			var janela = new Janela(versaoServidor, ambosJogos);
			janela.Rodar(async form =>
			{
				await Janela.Esperar(() => Janela.Botoes(form)[0].Enabled); // Notícias e verificação concluídas
				var cabecalhos = Janela.Controles(form).OfType<CategoryPanel>()
					.Select(c => c.Controls.OfType<Label>().Single().Text);
				// The sequences are compared in order, so the panel headers must match the news
				// titles one for one.
				Assert.Equal(titulos, cabecalhos);
			});

			// With Servidor false, requests go to a closed port and fail.
			janela = new Janela(versaoServidor, ambosJogos) { Servidor = false };
			janela.Rodar(async form =>
			{
				await Janela.Esperar(() => janela.Dialogos.Count > 0);
				Assert.Contains(Janela.Controles(form), c => c is Label && c.Text.StartsWith("Erro ao carregar notícias"));
			});
		}

		[Fact]
		public void VerificacaoDeVersao_LiberaOsBotoesSoAposUmaVerificacaoBoa()
		{
			// Versão igual (e arquivos do jogo presentes): sem atualização nem reparo, botões liberados
			var janela = new Janela(versaoServidor, ambosJogos);
			janela.Rodar(form => Janela.Esperar(() => Janela.Botoes(form)[0].Enabled));
			Assert.Empty(janela.Dialogos);

			// Versão do servidor mais nova: oferece a atualização; recusada, os botões são liberados
			janela = new Janela("0.9.9", ambosJogos);
			// A local version of 0.9.9 makes the server newer. Janela answers No by default, so
			// the update is refused.
			janela.Rodar(form => Janela.Esperar(() => Janela.Botoes(form)[1].Enabled));
			Assert.Equal(new[] { "Atualização Disponível" }, janela.Dialogos);

			// Servidor fora do ar: mostra o erro e os botões continuam bloqueados
			janela = new Janela(versaoServidor, ambosJogos) { Servidor = false };
			janela.Rodar(async form =>
			{
				await Janela.Esperar(() => janela.Dialogos.Count > 0);
				// The pause gives any late enabling time to happen before the assertion that both
				// buttons stay locked.
				await Task.Delay(300);
				Assert.False(Janela.Botoes(form)[0].Enabled || Janela.Botoes(form)[1].Enabled);
			});
			Assert.Equal(new[] { "Erro" }, janela.Dialogos);
		}

		[Fact]
		public void Atualizacao_BaixaO2ZipEEscreveOInstaladorComAVersaoFiltrada()
		{
			string zip = Path.Combine(Application.StartupPath, "update.zip");
			string bat = Path.Combine(Application.StartupPath, "update_installer.bat");
			var janela = new Janela(versaoServidor, ambosJogos);
			janela.Rodar(async form =>
			{
				await Janela.Esperar(() => Janela.Botoes(form)[0].Enabled);
				ModernProgressBar barra = Janela.Controles(form).OfType<ModernProgressBar>().Single();

				// A etapa por trás do "Sim" da caixa de atualização
				MethodInfo baixar = typeof(Form1).GetMethod("DownloadAndInstallUpdate", BindingFlags.NonPublic | BindingFlags.Instance);
				// The expected installer line "2.0.0del" shows that the quote, spaces, ampersand
				// and asterisk are stripped before the version reaches the batch file.
				await (Task)baixar.Invoke(form, new object[] { "2.0.0\" & del *" });
				Assert.Equal(100, barra.Value);
			});
			Assert.Equal(File.ReadAllBytes(Path.Combine(Janela.Stubs, "update", "2.zip")), File.ReadAllBytes(zip));
			Assert.Contains("echo 2.0.0del > \"versao.txt\"", File.ReadAllText(bat));
			// Both files land in Application.StartupPath rather than the temporary Pasta, so they
			// are removed by hand.
			File.Delete(zip);
			File.Delete(bat);
		}

		[Fact]
		public void ArquivosDoJogo_PedeReparoQuandoFaltaUmENaoODaPorReparado()
		{
			// Com todos presentes não pergunta nada: é a primeira janela do teste de versão
			var janela = new Janela(versaoServidor, "gameExeOpengl") { Resposta = DialogResult.Yes };
			// Only the OpenGL executable exists. After the repair offer is answered Yes, an "Erro"
			// box must follow rather than a report that the files were repaired.
			janela.Rodar(form => Janela.Esperar(() => janela.Dialogos.Count > 1));
			Assert.Equal(new[] { "Arquivos Corrompidos", "Erro" }, janela.Dialogos);
		}

		[Theory]
		[InlineData(0, "gameExeOpengl")]
		[InlineData(1, "gameExeDx9")]
		public void Jogar_CadaBotaoIniciaOSeuExecutavel(int botao, string campo)
		{
			string exe = null;
			var janela = new Janela(versaoServidor, ambosJogos);
			janela.Rodar(async form =>
			{
				await Janela.Esperar(() => Janela.Botoes(form)[botao].Enabled);
				exe = Janela.Campo(form, campo);
				Janela.Botoes(form)[botao].PerformClick();
			});

			string registro = Path.Combine(janela.Pasta, "jogo_iniciado.txt");
			// Polls for up to 100 × 50 ms = 5 s. The trailing newline marks the log as fully
			// written before it is read.
			for (int i = 0; i < 100 && !(File.Exists(registro) && File.ReadAllText(registro).EndsWith("\n")); i++) System.Threading.Thread.Sleep(50);
			Assert.Equal(exe, File.ReadAllText(registro).Trim());
		}
	}
}
