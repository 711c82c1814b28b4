/*
 * Runs a borderless WinForms launcher that shows news, checks a remote version file, installs
 * updates and starts one of two game executables. The constructor builds the URLs from `host`,
 * reads the local version and builds the UI with the play buttons disabled. Its async Load handler
 * then fetches news, runs an update check that re-enables the play buttons unless an install
 * begins, and looks for the essential files. An update downloads a zip, writes a batch script that
 * extracts it over the startup folder, records the new version and restarts the launcher, and then
 * this process exits. Button faces are 40-pixel strips cut from one embedded 200x122 image.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using System.Threading.Tasks;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json;
using System.Text;
using System.Linq;

namespace ZenreRo
{
	/// <summary>
	/// Owns all launcher state: the URLs, the version read at startup, the cut button images and
	/// the drag state shared by the form and header mouse handlers.
	/// </summary>
	public class Form1 : Form
	{
		#region URLs e Arquivos
		/// <summary>
		/// Base address for the three remote files; the constructor joins it with fixed names to
		/// make `versionUrl`, `newsUrl` and `zipUrl`.
		/// </summary>
		private string host = "http://www.game-updates.example/update";
		private string versionUrl;
		private string newsUrl;
		private string zipUrl;

		/// <summary>
		/// Relative names are resolved against the process's current working directory by
		/// `File.Exists`, `Process.Start` and `File.ReadAllText`, not against
		/// `Application.StartupPath`.
		/// </summary>
		private string localVersionFile = "versao.txt";
		private string gameExeDx9 = "quarodex dx9.exe";
		private string gameExeOpengl = "quarodex opengl.exe";
		private string launcherExe = "Launcher.exe";
		/// <summary>
		/// Read once in the constructor and not refreshed after an install; the installer restarts
		/// the launcher, which reads the new value.
		/// </summary>
		private string currentVersion;
		#endregion

		// ✨ CONTROLES DA INTERFACE MODERNA
		private Button btnUpdate;
		private Button btnPlayDx9;
		private Button btnPlayOgl;
		private Button btnClose;
		private Button btnMinimize;
		private Panel mainPanel;
		private Panel headerPanel;
		private Panel newsPanel;
		private Panel buttonPanel;
		private FlowLayoutPanel newsContainer;
		private ModernProgressBar progressBar;
		private Label titleLabel;
		private Label versionLabel;

		// 🎨 Raio dos cantos arredondados
		private const int BORDER_RADIUS = 20;

		// 🎯 Controle de formulário arrastável
		private bool isDragging = false;
		/// <summary>
		/// Mouse position at the press, relative to the control that got the MouseDown; each move
		/// shifts the form by how far the pointer has moved from it.
		/// </summary>
		private Point lastLocation;

		// 🎨 Recursos embutidos
		private Image imagemBotoes; // Imagem única dos botões (200x122)
		/// <summary>
		/// Stays null when `fundo.png` does not load, and both paint routines then skip the
		/// background draw.
		/// </summary>
		private Image imagemFundo; // Imagem de fundo opcional
		/// <summary>
		/// The sprite is 200x122: three 40-pixel strips fill 120 rows, and the last 2 rows are
		/// never a full strip.
		/// </summary>
		private const int LARGURA_IMAGEM = 200;
		private const int ALTURA_IMAGEM = 122;
		// Cada botão tem 40px de altura (3 botões)

		// ============================================
		//       Classes auxiliares para deserialização do JSON
		// ============================================

		public class NewsItem
		{
			/// <summary>
			/// Newtonsoft maps each JSON news entry onto these properties by name; `title` must be
			/// non-null for `LoadNewsAsync` to render the entry.
			/// </summary>
			public string title { get; set; }
			public string color { get; set; }
			public bool bold { get; set; }
			public string[] items { get; set; }
		}

		/// <summary>
		/// Root of `news.json`; a missing or null `news` array makes `LoadNewsAsync` show its "no
		/// news" label.
		/// </summary>
		public class NewsData
		{
			public NewsItem[] news { get; set; }
		}

		/// <summary>
		/// Order matters here: resources load before `BuildModernUI` cuts button images from them,
		/// and `currentVersion` is set before the version label is built from it.
		/// </summary>
		public Form1()
		{
			// Set process-wide before any `WebClient` is created so every later HTTPS request
			// negotiates TLS 1.2.
			ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

			// Configuração da janela moderna (SEM BORDAS)
			this.Text = "Poke X Extreme";
			// Min and max equal to the size lock the window at 600x500. With no border, the client
			// rectangle is also 600x500, which the rounded-region math relies on.
			this.Size = new Size(600, 500);
			this.MinimumSize = new Size(600, 500);
			this.MaximumSize = new Size(600, 500); // Tamanho fixo
			this.FormBorderStyle = FormBorderStyle.None; // REMOVE BORDAS PADRÃO
			this.BackColor = Color.FromArgb(20, 20, 25); // Fundo escuro moderno (limpa cantos)
			this.StartPosition = FormStartPosition.CenterScreen;

			// Habilita desenho duplo buffer para evitar flickering
			SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
					 ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			// Applies the `SetStyle` flags now; double buffering plus painting only in WM_PAINT
			// keeps the custom background from flickering on redraw.
			UpdateStyles();

			// Aplica região arredondada assim que a janela for carregada
			this.Load += (s, e) =>
			{
				// Built on Load, when the client size is final. The `Region` clips the window to a
				// rounded rectangle, so the corners outside the arcs become see-through.
				System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
				int radius = BORDER_RADIUS;
				Rectangle rect = this.ClientRectangle;

				// `AddArc` takes a bounding box, so a 20x20 box gives a 10-pixel corner radius. On
				// the 600x500 client, the top-right arc box starts at x=580 and the bottom arcs at
				// y=480.
				path.AddArc(rect.X, rect.Y, radius, radius, 180, 90);
				path.AddArc(rect.X + rect.Width - radius, rect.Y, radius, radius, 270, 90);
				path.AddArc(rect.X + rect.Width - radius, rect.Y + rect.Height - radius, radius, radius, 0, 90);
				path.AddArc(rect.X, rect.Y + rect.Height - radius, radius, radius, 90, 90);
				path.CloseFigure();

				this.Region = new Region(path);
			};

			// Redesenha a janela quando redimensionada em estado normal
			this.Resize += (s, e) =>
			{
				// Only repaints in the normal state; when minimized there is nothing visible to
				// redraw.
				if (this.WindowState == FormWindowState.Normal)
				{
					this.Invalidate();
				}
			};

			// Redesenha fundo e borda com antialiasing
			this.Paint += (s, e) =>
			{
				// Desenha a imagem de fundo embutida (se existir)
				if (this.imagemFundo != null)
				{
					// Stretches the background to the full client rectangle whatever the image's
					// own size.
					e.Graphics.DrawImage(this.imagemFundo, this.ClientRectangle);
				}

				// Desenha borda para melhor visual
				using (Pen borderPen = new Pen(Color.FromArgb(60, 60, 70), 1))
				{
					// The border follows the same four-arc path as the window region, so the
					// antialiased outline traces the clipped edge.
					e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
					Rectangle rect = this.ClientRectangle;
					int radius = BORDER_RADIUS;

					// Borda arredondada
					System.Drawing.Drawing2D.GraphicsPath borderPath = new System.Drawing.Drawing2D.GraphicsPath();
					borderPath.AddArc(rect.X, rect.Y, radius, radius, 180, 90);
					borderPath.AddArc(rect.X + rect.Width - radius, rect.Y, radius, radius, 270, 90);
					borderPath.AddArc(rect.X + rect.Width - radius, rect.Y + rect.Height - radius, radius, radius, 0, 90);
					borderPath.AddArc(rect.X, rect.Y + rect.Height - radius, radius, radius, 90, 90);
					borderPath.CloseFigure();

					e.Graphics.DrawPath(borderPen, borderPath);
				}
			};

			// Eventos para arrastar a janela
			this.MouseDown += new MouseEventHandler(Form1_MouseDown);
			// The header panel is wired to these same handlers, so a drag can start on either the
			// form or the header.
			this.MouseMove += new MouseEventHandler(Form1_MouseMove);
			this.MouseUp += new MouseEventHandler(Form1_MouseUp);

			// Carrega os recursos embutidos
			CarregarRecursosEmbutidos();

			// URLs base
			versionUrl = $"{host}/versao.txt";
			newsUrl = $"{host}/news.json";
			zipUrl = $"{host}/2.zip";
			// Falls back to "0.0.0" when the local file is missing, which makes any parseable
			// server version look newer.
			currentVersion = GetLocalVersion();

			// Constrói a interface moderna
			BuildModernUI();

			// Eventos
			Load += async (s, e) =>
			{
				// Steps run in sequence. News first, then a non-silent update check that may start
				// an install and exit, then tooltips, then the file check. Any exception that
				// escapes shows one error box and skips the remaining steps.
				try
				{
					await LoadNewsAsync();
					await CheckForUpdates(false);
					AddTooltips();

					// Verifica integridade básica dos arquivos
					await VerifyGameFiles();
				}
				catch (Exception ex)
				{
					MessageBox.Show($"Erro ao inicializar: {ex.Message}", "Erro",
									MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			};
		}

		// ============================================
		// FUNÇÕES PARA CARREGAR RECURSOS EMBUTIDOS
		// ============================================

		private void CarregarRecursosEmbutidos()
		{
			try
			{
				// Lista todos os recursos disponíveis (debug)
				Console.WriteLine("📦 Recursos disponíveis no assembly:");
				foreach (var resource in ResourceManager.ListResources())
				{
					Console.WriteLine($"  - {resource}");
				}

				// Carrega a imagem única dos botões (200x122)
				imagemBotoes = ResourceManager.LoadImage("botoes.png");

				// The null check covers a resource that was not found; exceptions go to the outer
				// catch, which also substitutes the generated sprite.
				if (imagemBotoes != null)
				{
					Console.WriteLine("✅ botoes.png carregado do recurso embutido!");
				}
				else
				{
					Console.WriteLine("❌ Falha ao carregar botoes.png do recurso");
					// Fallback: cria imagem padrão
					imagemBotoes = CriarImagemPadrao();
				}

				// Carrega a imagem de fundo (opcional)
				imagemFundo = ResourceManager.LoadImage("fundo.png");
				if (imagemFundo != null)
				{
					Console.WriteLine("✅ fundo.png carregado do recurso embutido!");
				}
				else
				{
					Console.WriteLine("⚠️  fundo.png não encontrado, usando fundo sólido");
					imagemFundo = null;
				}

				// Carrega o ícone
				Icon icon = ResourceManager.LoadIcon("icone.ico");
				if (icon != null)
				{
					this.Icon = icon;
					this.ShowIcon = true;
					Console.WriteLine("✅ Ícone carregado do recurso embutido!");
				}
				else
				{
					Console.WriteLine("❌ Falha ao carregar ícone do recurso");
					try
					{
						// Extracts the icon associated with the running executable file; if that
						// throws, the form keeps its default icon.
						this.Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
						this.ShowIcon = true;
						Console.WriteLine("✅ Ícone extraído do executável (via /win32icon)");
					}
					catch
					{
						Console.WriteLine("⚠️  Nenhum ícone encontrado!");
					}
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine($"❌ Erro ao carregar recursos: {ex.Message}");
				// Fallback: imagens vazias/padrão
				imagemBotoes = CriarImagemPadrao();
				imagemFundo = null;
			}
		}

		// Cria uma imagem padrão caso os recursos não carreguem
		private Image CriarImagemPadrao()
		{
			// Same 200x122 size as the real sprite, so `RecortarParteImagem` cuts identical strips
			// from it. The label is drawn at y=10, 50 and 90, one inside each 40-pixel strip.
			Bitmap bmp = new Bitmap(LARGURA_IMAGEM, ALTURA_IMAGEM); // 40px de altura para cada um dos 3 botões
			using (Graphics g = Graphics.FromImage(bmp))
			{
				// Fundo sólido
				g.Clear(Color.FromArgb(52, 152, 219));

				// Texto indicativo em cada botão
				using (Font fonte = new Font("Segoe UI", 12, FontStyle.Bold))
					for (int y = 10; y < ALTURA_IMAGEM; y += 40)
						g.DrawString("Botão", fonte, Brushes.White, 70, y);
			}
			// The caller owns the returned bitmap and must dispose it when replacing it.
			return bmp;
		}

		// ============================================
		// FUNÇÕES AUXILIARES PARA ARRASTAR JANELA
		// ============================================

		private void Form1_MouseDown(object sender, MouseEventArgs e)
		{
			// Only the left button starts a drag; other buttons leave `lastLocation` unchanged.
			if (e.Button == MouseButtons.Left)
			{
				isDragging = true;
				// `lastLocation` is in the coordinates of the control that received the press.
				lastLocation = e.Location;
			}
		}

		private void Form1_MouseMove(object sender, MouseEventArgs e)
		{
			if (isDragging)
			{
				// The form moves by the pointer's offset from the press point. For example, a
				// press at (100,20) followed by a move to (110,25) shifts the form 10 right and 5
				// down. The pointer stays at the same spot on the form, so the offset stays
				// constant while dragging.
				this.Location = new Point(
					(this.Location.X + e.X) - lastLocation.X,
					(this.Location.Y + e.Y) - lastLocation.Y
				);
			}
		}

		private void Form1_MouseUp(object sender, MouseEventArgs e)
		{
			// Any button release ends the drag, not only the left button.
			isDragging = false;
		}

		/// <summary>
		/// Draws the background with bicubic filtering, rebuilds the rounded `Region` on every
		/// call, and outlines the same path, using the same arc geometry as the Load and Paint
		/// lambdas.
		/// </summary>
		private void Form1_Paint(object sender, PaintEventArgs e)
		{
			// Desenha a imagem de fundo embutida (se existir)
			if (imagemFundo != null)
			{
				e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
				e.Graphics.DrawImage(imagemFundo, this.ClientRectangle);
			}

			// Re-aplica região arredondada (necessário para evitar sobrescrita)
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			int radius = BORDER_RADIUS;
			Rectangle rect = this.ClientRectangle;

			path.AddArc(rect.X, rect.Y, radius, radius, 180, 90);
			path.AddArc(rect.X + rect.Width - radius, rect.Y, radius, radius, 270, 90);
			path.AddArc(rect.X + rect.Width - radius, rect.Y + rect.Height - radius, radius, radius, 0, 90);
			path.AddArc(rect.X, rect.Y + rect.Height - radius, radius, radius, 90, 90);
			path.CloseFigure();

			// Each call assigns a new `Region` built from the current client rectangle.
			this.Region = new Region(path);

			// Desenha borda arredondada para visual mais moderno
			using (Pen borderPen = new Pen(Color.FromArgb(60, 60, 70), 1))
			{
				e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
				e.Graphics.DrawPath(borderPen, path);
			}
		}

		// Função para recortar uma parte da imagem dos botões (40px de altura)
		private Image RecortarParteImagem(int indice)
		{
			if (imagemBotoes == null)
			{
				Console.WriteLine($"⚠️  imagemBotoes é null, usando fallback para parte {indice}");
				return CriarImagemPadrao();
			}

			// Cada botão tem 40px de altura
			int alturaBotao = 40;
			// Strips are stacked top to bottom: index 0 covers rows 0–39, 1 covers 40–79 and 2
			// covers 80–119.
			int yOffset = indice * alturaBotao;

			// Verifica se está dentro dos limites da imagem (122px altura total)
			if (yOffset + alturaBotao > ALTURA_IMAGEM)
			{
				// Shrinks a strip that would run past row 122. Index 3 starts at row 120, and
				// 120+40=160 exceeds 122, so it gets a height of 2. Index 4 or more would give
				// zero or negative height, and the `Bitmap` constructor throws outside the try
				// block.
				alturaBotao = ALTURA_IMAGEM - yOffset;
			}

			try
			{
				// Cria um retângulo do tamanho do botão
				Rectangle srcRect = new Rectangle(0, yOffset, LARGURA_IMAGEM, alturaBotao);

				// Cria um bitmap para desenhar a parte
				Bitmap bitmapParte = new Bitmap(LARGURA_IMAGEM, alturaBotao);

				// The drawn strip lands at (0,0), so the result is a standalone 200xN bitmap cut
				// from the sprite.
				using (Graphics g = Graphics.FromImage(bitmapParte))
				{
					// Configurações de qualidade
					g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

					// Desenha a parte da imagem original no bitmap de destino
					g.DrawImage(imagemBotoes,
						0, 0,
						srcRect, // Área do botão na imagem original
						GraphicsUnit.Pixel);
				}

				// The caller owns this new bitmap; `CriarBotaoComImagem` disposes each one it
				// replaces.
				return bitmapParte;
			}
			catch (Exception ex)
			{
				Console.WriteLine($"❌ Erro ao recortar imagem: {ex.Message}");
				return CriarImagemPadrao();
			}
		}

		// ============================================
		// INTERFACE MODERNA
		// ============================================

		private void BuildModernUI()
		{
			// 1. PAINEL DE TÍTULO CUSTOMIZADO
			headerPanel = new Panel
			{
				Dock = DockStyle.Top,
				Height = 60,
				BackColor = Color.FromArgb(180, 25, 25, 30), // Um pouco mais escuro que o fundo
			};

			// Eventos do header para permitir arrastar a janela (já que BorderStyle=None)
			headerPanel.MouseDown += new MouseEventHandler(Form1_MouseDown);
			// These are the form's drag handlers; e.Location is relative to the header. The header
			// is docked at the form's top-left, so the coordinates match the form's client
			// coordinates.
			headerPanel.MouseMove += new MouseEventHandler(Form1_MouseMove);
			headerPanel.MouseUp += new MouseEventHandler(Form1_MouseUp);

			// Adiciona ícone/logo pequeno no header
			PictureBox logoHeader = new PictureBox
			{
				SizeMode = PictureBoxSizeMode.Zoom,
				Width = 32,
				Height = 32,
				Left = 15,
				Top = 14
			};

			// Tenta carregar ícone menor
			try
			{
				Icon smallIcon = ResourceManager.LoadIcon("icone.ico");
				if (smallIcon != null)
				{
					logoHeader.Image = smallIcon.ToBitmap();
				}
				else
				{
					logoHeader.BackColor = Color.FromArgb(52, 152, 219); // azul
				}
			}
			catch
			{
				logoHeader.BackColor = Color.FromArgb(52, 152, 219); // azul
			}

			// Placed right of the 32-pixel logo at x=15, which ends at x=47.
			titleLabel = new Label
			{
				Text = "Poke X Extreme",
				ForeColor = Color.White,
				Font = new Font("Segoe UI", 16f, FontStyle.Bold),
				Left = 55,
				Top = 10,
				AutoSize = true
			};

			// Shows the version read at construction; it is not refreshed after an update check.
			versionLabel = new Label
			{
				Text = $"v{currentVersion}",
				ForeColor = Color.FromArgb(180, 180, 180),
				Font = new Font("Segoe UI", 9f),
				Left = 58,
				Top = 34,
				AutoSize = true
			};

			// Botões de controle da janela (IGNORAM O MOVIMENTO DO HEADER)
			btnMinimize = new Button
			{
				Text = "─",
				FlatStyle = FlatStyle.Flat,
				Size = new Size(28, 28),
				Left = this.Width - 75,
				Top = 16,
				ForeColor = Color.White,
				BackColor = Color.Transparent,
				Font = new Font("Segoe UI", 11f),
				FlatAppearance = { BorderSize = 0 }
			};

			// With the 600-pixel width, minimize sits at x=525 and close at x=555. The close
			// button's 28-pixel width leaves it ending at x=583.
			btnClose = new Button
			{
				Text = "✕",
				FlatStyle = FlatStyle.Flat,
				Size = new Size(28, 28),
				Left = this.Width - 45,
				Top = 16,
				ForeColor = Color.White,
				BackColor = Color.Transparent,
				Font = new Font("Segoe UI", 11f),
				FlatAppearance = { BorderSize = 0 }
			};

			// Eventos dos botões de controle
			btnClose.Click += (s, e) => CloseLauncher();
			// The borderless form has no system buttons, so these two provide minimize and close.
			// Close asks for confirmation before exiting.
			btnMinimize.Click += (s, e) => this.WindowState = FormWindowState.Minimized;
			btnMinimize.MouseEnter += (s, e) => btnMinimize.BackColor = Color.FromArgb(60, 60, 70);
			btnMinimize.MouseLeave += (s, e) => btnMinimize.BackColor = Color.Transparent;
			btnClose.MouseEnter += (s, e) => btnClose.BackColor = Color.FromArgb(200, 50, 50);
			btnClose.MouseLeave += (s, e) => btnClose.BackColor = Color.Transparent;

			// Children keep the absolute `Left`/`Top` positions set above; none of them dock.
			headerPanel.Controls.AddRange(new Control[] { logoHeader, titleLabel, versionLabel, btnMinimize, btnClose });

			// 2. PAINEL PRINCIPAL
			mainPanel = new Panel
			{
				Dock = DockStyle.Fill,
				BackColor = Color.Transparent,
				Padding = new Padding(10)
			};

			// Layout principal
			TableLayoutPanel layout = new TableLayoutPanel
			{
				Dock = DockStyle.Fill,
				ColumnCount = 2,
				RowCount = 3,
				BackColor = Color.Transparent,
				Padding = new Padding(5)
			};
			// Column 0 takes all leftover width; column 1 sizes to its content, which is the
			// button panel.
			layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			// Rows 0 and 1 split the remaining height 65/35 after the auto-sized row 2, which
			// holds the progress bar.
			layout.RowStyles.Add(new RowStyle(SizeType.Percent, 65F));
			layout.RowStyles.Add(new RowStyle(SizeType.Percent, 35F));
			layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));

			// PAINEL DE NOTÍCIAS
			newsPanel = new Panel
			{
				BackColor = Color.FromArgb(200, 35, 35, 40),
				Dock = DockStyle.Fill,
				Padding = new Padding(0),
				AutoScroll = true
			};

			// Título da seção de notícias
			Label newsTitle = new Label
			{
				Text = "📰 Notícias",
				ForeColor = Color.White,
				Font = new Font("Segoe UI", 11f, FontStyle.Bold),
				Dock = DockStyle.Top,
				Height = 30,
				TextAlign = ContentAlignment.MiddleLeft,
				Padding = new Padding(10, 0, 0, 0)
			};

			// Stacks one category panel per news entry vertically without wrapping, scrolling when
			// they overflow.
			newsContainer = new FlowLayoutPanel
			{
				Dock = DockStyle.Fill,
				FlowDirection = FlowDirection.TopDown,
				WrapContents = false,
				BackColor = Color.Transparent,
				Padding = new Padding(0),
				Margin = new Padding(0),
				AutoScroll = true
			};

			// Docking lays out later-added controls first. The title is added second, so it claims
			// the top 30 pixels and the container fills what remains.
			newsPanel.Controls.Add(newsContainer);
			newsPanel.Controls.Add(newsTitle);

			// PAINEL DE BOTÕES
			buttonPanel = new Panel
			{
				BackColor = Color.Transparent,
				Dock = DockStyle.Fill,
				Padding = new Padding(0),
				Margin = new Padding(0)
			};

			// Docked right so the three stacked buttons hug the right edge of their cell.
			FlowLayoutPanel buttonsFlow = new FlowLayoutPanel
			{
				Dock = DockStyle.Right,
				FlowDirection = FlowDirection.TopDown,
				WrapContents = false,
				BackColor = Color.Transparent,
				Padding = new Padding(0),
				Margin = new Padding(0)
			};

			// Criar botões com imagens recortadas
			btnPlayOgl = CriarBotaoComImagem(0); // OpenGL
			// Cleared so only the sprite strip shows. The height is then reduced to 35, which
			// trims about 2–3 pixels from the top and bottom of the centered 40-pixel image.
			btnPlayOgl.Text = "";
			btnPlayOgl.Click += (s, e) => StartGame(gameExeOpengl);
			btnPlayOgl.Margin = new Padding(0, 2, 0, 2);
			// Sprite order is fixed: strip 0 is the OpenGL button, strip 1 the DX9 button and
			// strip 2 the update button.
			btnPlayOgl.Height = 35;

			btnPlayDx9 = CriarBotaoComImagem(1); // DX9
			btnPlayDx9.Text = "";
			btnPlayDx9.Click += (s, e) => StartGame(gameExeDx9);
			btnPlayDx9.Margin = new Padding(0, 2, 0, 2);
			btnPlayDx9.Height = 35;

			// Runs the same non-silent check as startup, including its prompt to install.
			btnUpdate = CriarBotaoComImagem(2); // Verificar
			btnUpdate.Text = "";
			btnUpdate.Click += async (s, e) => await CheckForUpdates(false);
			btnUpdate.Margin = new Padding(0, 2, 0, 2);
			btnUpdate.Height = 35;

			buttonsFlow.Controls.Add(btnPlayOgl);
			buttonsFlow.Controls.Add(btnPlayDx9);
			buttonsFlow.Controls.Add(btnUpdate);
			buttonPanel.Controls.Add(buttonsFlow);

			// CONTAINERS DE CADA SEÇÃO
			Panel progressPanel = new Panel
			{
				BackColor = Color.Transparent,
				Dock = DockStyle.Fill
			};

			// BARRA DE PROGRESSO
			progressBar = new ModernProgressBar
			{
				Dock = DockStyle.Fill,
				Visible = false,
				Margin = new Padding(0, 8, 0, 0)
			};

			// ADICIONAR TUDO AO LAYOUT
			layout.Controls.Add(newsPanel, 0, 0);
			// The news panel spans both columns of row 0. Row 1 holds an empty panel beside the
			// buttons, and the progress bar spans row 2.
			layout.SetColumnSpan(newsPanel, 2);

			layout.Controls.Add(progressPanel, 0, 1);
			layout.Controls.Add(buttonPanel, 1, 1);

			layout.Controls.Add(progressBar, 0, 2);
			layout.SetColumnSpan(progressBar, 2);

			mainPanel.Controls.Add(layout);

			// Adiciona os paineis na ordem correta
			this.Controls.Add(mainPanel);
			// Docking processes controls from the back of the z-order forward. After both
			// `BringToFront` calls, the Top-docked header is laid out first and the Fill-docked
			// main panel takes the rest. Reversing the order would let the main panel cover the
			// header area.
			this.Controls.Add(headerPanel);

			// Traz os painéis para frente na ordem correta
			headerPanel.BringToFront();
			mainPanel.BringToFront();

			// Desabilita botões de jogar até validar versão
			SetPlayButtons(false);
		}

		/// <summary>
		/// Builds a flat button whose face is strip `indice` of the sprite, with a hover effect
		/// that swaps images.
		/// </summary>
		private Button CriarBotaoComImagem(int indice)
		{
			// Cada botão tem 40px de altura
			int alturaBotao = 40;

			// Transparent flat colors for hover and press, so only the image swap below signals
			// hover.
			Button btn = new Button
			{
				FlatStyle = FlatStyle.Flat,
				Cursor = Cursors.Hand,
				Height = alturaBotao,
				Width = LARGURA_IMAGEM,
				BackColor = Color.Transparent,
				FlatAppearance =
				{
					BorderSize = 0,
					MouseDownBackColor = Color.Transparent,
					MouseOverBackColor = Color.Transparent
				},
				Image = RecortarParteImagem(indice),
				ImageAlign = ContentAlignment.MiddleCenter,
				TextAlign = ContentAlignment.MiddleCenter,
				Padding = new Padding(0),
				Margin = new Padding(0)
			};

			// Overlays white at alpha 30 on a copy of the current face. Each enter brightens
			// whatever image is showing; the matching leave restores a clean strip.
			btn.MouseEnter += (s, e) =>
			{
				if (btn.Image != null)
				{
					// Aplica efeito de brilho/clareza no hover
					try
					{
						// Copied before drawing so the bitmap being replaced can be disposed once
						// the swap is done.
						Bitmap img = new Bitmap(btn.Image);
						using (Graphics g = Graphics.FromImage(img))
						{
							using (Brush brush = new SolidBrush(Color.FromArgb(30, 255, 255, 255)))
							{
								g.FillRectangle(brush, 0, 0, img.Width, img.Height);
							}
						}
						// The old image is disposed only after `btn.Image` points at the new one,
						// so the button never holds a disposed image.
						Image anterior = btn.Image;
						btn.Image = img;
						anterior.Dispose();
					}
					catch
					{
						// Se falhar o efeito, mantém a imagem normal
					}
				}
			};

			// Re-cuts a fresh strip from the sprite instead of undoing the overlay, then disposes
			// the brightened image.
			btn.MouseLeave += (s, e) =>
			{
				// Restaura a imagem original
				Image anterior = btn.Image;
				btn.Image = RecortarParteImagem(indice);
				anterior?.Dispose();
			};

			return btn;
		}

		/// <summary>
		/// One `ToolTip` instance serves all three buttons. It runs during Load after the update
		/// check.
		/// </summary>
		private void AddTooltips()
		{
			ToolTip tooltip = new ToolTip();
			tooltip.SetToolTip(btnPlayDx9, "Inicia o jogo usando DirectX 9");
			tooltip.SetToolTip(btnPlayOgl, "Inicia o jogo usando OpenGL");
			tooltip.SetToolTip(btnUpdate, "Verifica se há novas versões disponíveis");
		}

		/// <summary>
		/// Both buttons start disabled from `BuildModernUI` and are enabled only through this
		/// method from `CheckForUpdates` or `DownloadAndInstallUpdate`.
		/// </summary>
		private void SetPlayButtons(bool enabled)
		{
			// Garante que a mudança de Enabled ocorra na thread principal
			btnPlayDx9.Enabled = enabled;
			btnPlayOgl.Enabled = enabled;

			// When called off the UI thread, the assignment is repeated through `Invoke` on the
			// button's thread.
			if (btnPlayDx9.InvokeRequired)
			{
				btnPlayDx9.Invoke((MethodInvoker)delegate
				{
					btnPlayDx9.Enabled = enabled;
					btnPlayOgl.Enabled = enabled;
				});
			}
		}

		// Notificações toast
		private void ShowToast(string message, int duration = 3000)
		{
			// Exceptions from building the notification are swallowed, so a failed toast never
			// interrupts the update or launch flow that called it.
			try
			{
				new ToastNotification(message, duration);
			}
			catch
			{
				// Se falhar a notificação, não faz nada (evita crash)
			}
		}

		/// <summary>
		/// `Application.Exit` ends the message loop for the whole application after a Yes; a No
		/// leaves everything unchanged.
		/// </summary>
		private void CloseLauncher()
		{
			DialogResult result = MessageBox.Show("Deseja realmente fechar o launcher?", "Sair",
				MessageBoxButtons.YesNo, MessageBoxIcon.Question);

			if (result == DialogResult.Yes)
			{
				Application.Exit();
			}
		}

		// ============================================
		// FUNÇÕES PRINCIPAIS
		// ============================================

		private string GetLocalVersion()
		{
			// Trimming removes the trailing space and line break left by the installer script's
			// `echo` line.
			if (File.Exists(localVersionFile))
				return File.ReadAllText(localVersionFile).Trim();
			return "0.0.0";
		}

		/// <summary>
		/// Replaces the news list's contents with one expandable category per JSON entry. On
		/// failure it appends a red error label and rethrows nothing.
		/// </summary>
		private async Task LoadNewsAsync()
		{
			try
			{
				string jsonContent;
				using (WebClient wc = new WebClient())
				{
					// Downloads raw bytes and decodes them as UTF-8 explicitly, rather than
					// letting `WebClient` decode text with its own `Encoding` setting.
					byte[] data = await wc.DownloadDataTaskAsync(newsUrl);
					jsonContent = Encoding.UTF8.GetString(data);
				}

				// Runs on the UI thread after the await, because the Load handler that starts it
				// is on that thread; that is why the controls below can be touched directly.
				NewsData newsData = JsonConvert.DeserializeObject<NewsData>(jsonContent);

				// Cleared only after a successful download. If parsing fails, the old content
				// stays and the error label is added below it.
				newsContainer.Controls.Clear();

				// A null title throws below. The catch then adds its error label after any
				// categories already built.
				if (newsData?.news != null)
				{
					// Cor única das categorias (mesma paleta do launcher)
					Color corUnica = Color.FromArgb(41, 128, 185); // Azul do launcher

					foreach (NewsItem newsItem in newsData.news)
					{
						// Painel interno com as notícias
						Panel content = new Panel
						{
							BackColor = Color.FromArgb(35, 35, 40),
							Dock = DockStyle.Fill,
							Padding = new Padding(5),
							AutoScroll = true,
							MinimumSize = new Size(0, 50) // Altura mínima
						};

						RichTextBox txtContent = new RichTextBox
						{
							Dock = DockStyle.Fill,
							BackColor = Color.FromArgb(35, 35, 40),
							ForeColor = Color.FromArgb(220, 220, 220),
							BorderStyle = BorderStyle.None,
							Font = new Font("Segoe UI", 9.5f),
							ReadOnly = true,
							ScrollBars = RichTextBoxScrollBars.Vertical,
							Margin = new Padding(0)
						};

						// Constrói texto simples sem formatação Markdown
						string texto = "";

						// Adiciona o título primeiro
						texto += $"{newsItem.title.ToUpper()}\n";
						// The rule is five characters longer than the title, capped at 25.
						// "Eventos" (7) gets 12 dashes; a 30-character title gets 25.
						texto += $"{new string('─', Math.Min(newsItem.title.Length + 5, 25))}\n\n";

						// Adiciona os itens
						if (newsItem.items != null)
						{
							foreach (string item in newsItem.items)
							{
								texto += $"  ◆  {item}\n";
							}
						}

						// Define o texto total do RichTextBox
						txtContent.Text = texto;

						// Aplica a cor personalizada, se houver
						try
						{
							// `Color.FromName` does not throw on an unknown name. The selection
							// covers the title's length at the start of the text, which is the
							// uppercased title line.
							if (!string.IsNullOrEmpty(newsItem.color))
							{
								Color titleColor = Color.FromName(newsItem.color);
								txtContent.Select(0, newsItem.title.Length);
								txtContent.SelectionColor = titleColor;
							}
						}
						catch
						{
							// Se falhar a cor personalizada, mantém a cor padrão
						}

						content.Controls.Add(txtContent);

						// Cria categoria com painel expansível
						CategoryPanel category = new CategoryPanel(newsItem.title, corUnica, content);
						// Sized from the container's width at the moment of building; later
						// resizes do not change it here.
						category.Width = newsContainer.Width - 10;
						newsContainer.Controls.Add(category);
					}

					// Força redimensionamento
					newsContainer.PerformLayout();
					newsContainer.Invalidate();
				}
				else
				{
					// Se não houver notícias
					Label lblNoNews = new Label
					{
						Text = "Nenhuma notícia disponível no momento.",
						ForeColor = Color.Gray,
						Font = new Font("Segoe UI", 10f),
						Dock = DockStyle.Fill,
						TextAlign = ContentAlignment.MiddleCenter
					};
					newsContainer.Controls.Add(lblNoNews);
				}
			}
			catch (Exception ex)
			{
				Label lblError = new Label
				{
					Text = $"Erro ao carregar notícias:\n{ex.Message}",
					ForeColor = Color.Red,
					Font = new Font("Segoe UI", 10f),
					Dock = DockStyle.Fill,
					TextAlign = ContentAlignment.MiddleCenter
				};
				newsContainer.Controls.Add(lblError);
			}
		}

		/// <summary>
		/// Disables play, compares the server version with `currentVersion`, then either offers an
		/// install or re-enables play. Play stays disabled after any error. With `silent` true, a
		/// newer version only shows a toast and no dialogs or error boxes appear.
		/// </summary>
		private async Task CheckForUpdates(bool silent)
		{
			try
			{
				// Disabled for the whole check so a game cannot start while the version is being
				// checked or an install is starting.
				SetPlayButtons(false);

				using (WebClient wc = new WebClient())
				{
					// Trimmed so a trailing newline in the server file does not break parsing.
					string latestVersion = (await wc.DownloadStringTaskAsync(versionUrl)).Trim();

					// Compara versões numericamente (ex: 1.0.10 > 1.0.9)
					bool updateAvailable = false;
					Version current, latest;
					// Numeric parsing needs at least major.minor. For example, "1.0.10" vs "1.0.9"
					// gives newer because 10 > 9. If either side fails to parse, the two strings
					// are compared as text with `CompareTo`.
					if (Version.TryParse(currentVersion, out current) && Version.TryParse(latestVersion, out latest))
					{
						if (latest > current) updateAvailable = true;
					}
					else
					{
						// Fallback para comparação de texto se não for parseável
						if (latestVersion.CompareTo(currentVersion) > 0) updateAvailable = true;
					}

					// Not newer includes equal and older server versions; both enable play.
					if (updateAvailable)
					{
						if (!silent)
						{
							DialogResult result = MessageBox.Show(
								$"Versão {latestVersion} disponível!\nDeseja atualizar agora?",
								"Atualização Disponível",
								MessageBoxButtons.YesNo,
								MessageBoxIcon.Information);

							// On Yes, buttons stay disabled. `DownloadAndInstallUpdate` exits the
							// app on success and re-enables play on failure.
							if (result == DialogResult.Yes)
							{
								await DownloadAndInstallUpdate(latestVersion);
							}
							else
							{
								SetPlayButtons(true);
							}
						}
						else
						{
							ShowToast($"🔄 Nova versão {latestVersion} disponível!", 3000);
							SetPlayButtons(true);
						}
					}
					else
					{
						SetPlayButtons(true);
						if (!silent)
						{
							ShowToast("✅ Já está atualizado!", 2000);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// A failed check leaves the game unlaunchable until a later check succeeds.
				SetPlayButtons(false);

				// Mostra o erro apenas se não for modo silencioso
				if (!silent)
				{
					MessageBox.Show($"Erro ao verificar atualizações: {ex.Message}", "Erro",
									MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Downloads the zip into the startup folder while showing progress, hands installation to
		/// a generated batch script, and exits. If the download fails or the file is missing, it
		/// hides the progress bar and re-enables play.
		/// </summary>
		private async Task DownloadAndInstallUpdate(string latestVersion)
		{
			try
			{
				// Both paths are absolute under `Application.StartupPath`, so the script does not
				// depend on the working directory.
				string zipPath = Path.Combine(Application.StartupPath, "update.zip");
				string batchPath = Path.Combine(Application.StartupPath, "update_installer.bat");

				progressBar.Visible = true;
				progressBar.Value = 0;
				SetPlayButtons(false);

				ShowToast("📥 Baixando atualização...", 2000);

				using (WebClient wc = new WebClient())
				{
					// `WebClient` raises progress on the calling thread's synchronization context,
					// so the bar and window text can be updated directly. The text shows in the
					// taskbar because the form has no title bar.
					wc.DownloadProgressChanged += (s, e) =>
					{
						progressBar.Value = e.ProgressPercentage;
						this.Text = $"Baixando... {e.ProgressPercentage}%";
					};

					// `DownloadFileTaskAsync` writes to `zipPath`, overwriting any earlier
					// `update.zip`.
					await wc.DownloadFileTaskAsync(new Uri(zipUrl), zipPath);
				}

				if (File.Exists(zipPath))
				{
					ShowToast("📦 Instalando...", 2000);

					// The script is written before the form closes, so it exists by the time it is
					// started.
					CreateBatchInstaller(zipPath, latestVersion, batchPath);

					// Closes the main form before the script starts. The script also waits 2
					// seconds before relaunching, so two launcher windows do not overlap.
					this.Close();

					// `UseShellExecute` lets the shell run the `.bat` file directly; Hidden asks
					// for no console window.
					Process.Start(new ProcessStartInfo
					{
						FileName = batchPath,
						UseShellExecute = true,
						WindowStyle = ProcessWindowStyle.Hidden
					});

					// Ends the message loop so the launcher process leaves while the script
					// extracts files over the startup folder.
					Application.Exit();
				}
				else
				{
					progressBar.Visible = false;
					MessageBox.Show("Erro: Arquivo de atualização não encontrado!", "Erro",
									MessageBoxButtons.OK, MessageBoxIcon.Error);
					SetPlayButtons(true);
				}
			}
			catch (Exception ex)
			{
				progressBar.Visible = false;
				MessageBox.Show($"Erro ao instalar atualização: {ex.Message}", "Erro",
								MessageBoxButtons.OK, MessageBoxIcon.Error);
				SetPlayButtons(true);
			}
		}

		/// <summary>
		/// Writes a batch script that expands the zip over the startup folder with `-Force`,
		/// deletes the zip, writes the version file, waits 2 seconds, starts `Launcher.exe`, and
		/// finally deletes itself.
		/// </summary>
		private void CreateBatchInstaller(string zipPath, string latestVersion, string batchPath)
		{
			// Mantém apenas caracteres seguros na versão vinda do servidor
			string safeVersion = new string((latestVersion ?? "").Where(c => char.IsLetterOrDigit(c) || c == '.' || c == '-' || c == '_').ToArray());

			// Verbatim string: each doubled quote becomes one quote in the script. The start line
			// becomes start " " "…\Launcher.exe", where start takes the first quoted argument as a
			// window title. The version filter keeps only letters, digits, '.', '-' and '_', so
			// "1.2.3&x" becomes "1.2.3x". The version file is written by `echo` with a trailing
			// space, which `GetLocalVersion` trims.
			string script = $@"@echo off
title Instalador Poke X Extreme
echo ========================================
echo   Poke X Extreme - Instalador de Atualizacao
echo ========================================
echo.
echo Extraindo arquivos...
powershell -command ""Expand-Archive -Path '{zipPath}' -DestinationPath '{Application.StartupPath}' -Force""
echo.
echo Removendo arquivo temporario...
del /q ""{zipPath}""
echo.
echo Atualizando versao...
echo {safeVersion} > ""{localVersionFile}""
echo.
echo Instalacao concluida!
echo Reiniciando launcher...
timeout /t 2 /nobreak > nul
start "" "" ""{Path.Combine(Application.StartupPath, launcherExe)}""
del /q ""{batchPath}""
exit";

			// Writes the script file, overwriting any earlier one at `batchPath`.
			File.WriteAllText(batchPath, script);
		}

		// ============================================
		// FUNÇÕES DE VERIFICAÇÃO DE INTEGRIDADE
		// ============================================


		private async Task<bool> VerifyGameFiles()
		{
			// Checked relative to the working directory; the version file counts as essential too.
			string[] essentialFiles = { gameExeDx9, gameExeOpengl, localVersionFile };
			bool allExist = true;

			// Stops at the first missing file, since one missing file is enough to offer a repair.
			foreach (var file in essentialFiles)
			{
				if (!File.Exists(file))
				{
					allExist = false;
					break;
				}
			}

			if (!allExist)
			{
				DialogResult result = MessageBox.Show(
					"Alguns arquivos do jogo estão faltando.\nDeseja reparar automaticamente?",
					"Arquivos Corrompidos",
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Warning);

				// Returns false only when the user declines. After Yes it returns true whatever
				// the repair achieved, and the Load handler ignores the result.
				if (result == DialogResult.Yes)
					await RepairGameFiles();
				else
					return false;
			}

			return true;
		}

		/// <summary>
		/// Shows a toast and waits 0.5 s, then shows a toast and waits 1 s for each missing
		/// executable. The final check on both files decides between a success toast and an error
		/// box.
		/// </summary>
		private async Task RepairGameFiles()
		{
			try
			{
				ShowToast("🔧 Verificando arquivos...", 2000);
				await Task.Delay(500);

				// The version file is not included here, though `VerifyGameFiles` counts it as
				// essential.
				string[] filesToCheck = { gameExeDx9, gameExeOpengl };
				foreach (var file in filesToCheck)
				{
					if (!File.Exists(file))
					{
						ShowToast($"📥 Baixando {file}...", 3000);
						await Task.Delay(1000);
					}
				}

				// Passes `File.Exists` as a method group, so each name is checked against the
				// working directory.
				if (filesToCheck.All(File.Exists))
					ShowToast("✅ Reparo concluído!", 2000);
				else
					MessageBox.Show("Não foi possível reparar os arquivos do jogo.", "Erro",
									MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (Exception ex)
			{
				MessageBox.Show($"Erro ao reparar arquivos: {ex.Message}", "Erro",
								MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Starts the given executable and exits the launcher. On access denied it retries with
		/// elevation; any other failure shows an error box and keeps the launcher open.
		/// </summary>
		private void StartGame(string exe)
		{
			// A missing file returns before any launch attempt, so the launcher stays open.
			if (!File.Exists(exe))
			{
				MessageBox.Show($"Arquivo '{exe}' não encontrado!\n\nTente reparar os arquivos.", "Erro",
								MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// `Application.Exit` runs only after `Process.Start` returns without throwing.
			try
			{
				// Tenta iniciar normalmente
				Process.Start(exe);

				ShowToast("🎮 Iniciando o jogo...", 1500);

				// Fecha o launcher após iniciar o jogo
				Application.Exit();
			}
			catch (System.ComponentModel.Win32Exception ex)
			{
				// Se for erro de acesso negado, relança com privilégios elevados (Verb "runas")
				if (ex.NativeErrorCode == 5)
				{
					try
					{
						// `Verb` only takes effect with `UseShellExecute` true. "runas" requests
						// elevation, and the user may decline the prompt.
						var psi = new ProcessStartInfo(exe)
						{
							UseShellExecute = true,
							Verb = "runas"
						};
						Process.Start(psi);

						// Fecha o launcher após iniciar o jogo
						Application.Exit();
					}
					catch (System.ComponentModel.Win32Exception ex2) when (ex2.NativeErrorCode == 1223)
					{
						// Native error code 1223 is the cancelled result; this catch handles it
						// separately so only other elevation failures show the error text.
						MessageBox.Show("Execução cancelada pelo usuário.", "Acesso Negado",
										MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					catch (Exception ex3)
					{
						MessageBox.Show($"Não foi possível iniciar o jogo com privilégios elevados.\n\nErro: {ex3.Message}", "Erro",
										MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				else
				{
					MessageBox.Show($"Não foi possível iniciar o jogo.\n\nErro: {ex.Message}", "Erro",
									MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show($"Erro inesperado ao iniciar o jogo:\n\n{ex.Message}", "Erro",
								MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// WinForms requires a single-threaded apartment on the UI thread for COM-based features
		/// such as dialogs and the clipboard.
		/// </summary>
		[STAThread]
		static void Main()
		{
			// Must run before any control is created for the themed look to apply.
			Application.EnableVisualStyles();
			// Must be called before the first window is created; after that it throws.
			Application.SetCompatibleTextRenderingDefault(false);
			// Runs the message loop until the form closes or `Application.Exit` is called.
			Application.Run(new Form1());
		}
	}
}
