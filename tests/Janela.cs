using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZenreRo.Tests
{
	// Abre o Form1 como o Main o abre (Application.Run), numa pasta nova, contra o servidor
	// substituto de stubs/, e responde às caixas de mensagem que ele mostrar.
	public class Janela
	{
		public static readonly string Stubs = AcharStubs(AppContext.BaseDirectory);
		private static readonly int porta = IniciarServidor();

		public string Pasta = Path.Combine(Path.GetTempPath(), "launcher-" + Guid.NewGuid().ToString("N"));
		public List<string> Dialogos = new List<string>(); // Títulos das caixas de mensagem mostradas
		public bool Servidor = true;
		public DialogResult Resposta = DialogResult.No; // Resposta às caixas de mensagem
		private readonly string[] jogos;

		// jogos: campos do Form1 com os executáveis que a pasta terá (gameExeOpengl, gameExeDx9)
		public Janela(string versaoLocal, params string[] jogos)
		{
			this.jogos = jogos;
			Directory.CreateDirectory(Pasta);
			if (versaoLocal != null) File.WriteAllText(Path.Combine(Pasta, "versao.txt"), versaoLocal);
		}

		public static string Campo(Form1 form, string nome)
		{
			return (string)typeof(Form1).GetField(nome, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		public void Rodar(Func<Form1, Task> corpo)
		{
			NaThreadDaJanela(() =>
			{
				Directory.SetCurrentDirectory(Pasta);
				WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", Servidor ? porta : PortaFechada());
				Form1 form = new Form1();

				// O substituto do jogo com os nomes dos executáveis do Form1
				foreach (string campo in jogos) File.Copy(Path.Combine(Stubs, "game"), Path.Combine(Pasta, Campo(form, campo)));

				// Responde as caixas de mensagem (inclusive durante os laços modais) e, no fim, encerra o laço
				ExceptionDispatchInfo erro = null;
				var contexto = new ApplicationContext(form);
				bool fim = false;
				var respondidas = new HashSet<Form>();
				var timer = new System.Windows.Forms.Timer { Interval = 50 };
				timer.Tick += (s, e) =>
				{
					foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
					{
						if (f.GetType().Name == "MessageBoxForm" && respondidas.Add(f))
						{
							Dialogos.Add(f.Text);
							f.DialogResult = Resposta;
						}
					}
					if (fim)
					{
						// O pedido de saída vai à janela oculta do Mono, mesmo com o Form1 já fechado
						contexto.MainForm = null;
						Application.ExitThread();
					}
				};
				timer.Start();

				form.Shown += async (s, e) =>
				{
					try { await corpo(form); }
					catch (Exception ex) { erro = ExceptionDispatchInfo.Capture(ex); }
					fim = true;
				};
				// Um laço modal pode consumir um pedido de saída, e um pedido que sobrou encerra o laço cedo
				do Application.Run(contexto); while (!fim);
				timer.Dispose();
				erro?.Throw();
			});
		}

		// O Mono entrega as continuações da interface a uma só thread: todo teste de janela roda nela
		private static readonly BlockingCollection<Action> fila = IniciarThreadDaJanela();

		public static void NaThreadDaJanela(Action acao)
		{
			ExceptionDispatchInfo erro = null;
			var feito = new ManualResetEventSlim();
			fila.Add(() =>
			{
				try { acao(); }
				catch (Exception ex) { erro = ExceptionDispatchInfo.Capture(ex); }
				feito.Set();
			});
			Assert.True(feito.Wait(30000), "a janela não terminou");
			erro?.Throw();
		}

		private static BlockingCollection<Action> IniciarThreadDaJanela()
		{
			var acoes = new BlockingCollection<Action>();
			var thread = new Thread(() =>
			{
				foreach (Action acao in acoes.GetConsumingEnumerable()) acao();
			}) { IsBackground = true };
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			return acoes;
		}

		// Espera a condição ficar verdadeira, processando as mensagens da janela
		public static async Task Esperar(Func<bool> condicao)
		{
			for (int i = 0; i < 200 && !condicao(); i++) await Task.Delay(50);
			Assert.True(condicao(), "a condição não ficou verdadeira a tempo");
		}

		public static IEnumerable<Control> Controles(Control pai)
		{
			foreach (Control c in pai.Controls)
			{
				yield return c;
				foreach (Control filho in Controles(c)) yield return filho;
			}
		}

		// Botões de imagem na ordem do Form1: OpenGL, DX9, Verificar
		public static List<Button> Botoes(Form1 form)
		{
			return Controles(form).OfType<Button>().Where(b => b.Image != null).ToList();
		}

		private static string AcharStubs(string pasta)
		{
			while (!Directory.Exists(Path.Combine(pasta, "stubs"))) pasta = Path.GetDirectoryName(pasta);
			return Path.Combine(pasta, "stubs");
		}

		private static int IniciarServidor()
		{
			// O servidor termina sozinho junto com este processo
			Process servidor = Process.Start(new ProcessStartInfo("python3", $"\"{Path.Combine(Stubs, "update_server.py")}\" 0")
			{
				UseShellExecute = false,
				RedirectStandardOutput = true
			});
			return int.Parse(servidor.StandardOutput.ReadLine());
		}

		private static int PortaFechada()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int p = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return p;
		}
	}
}
