using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ZenreRo
{
	// Acesso aos recursos embutidos no assembly do launcher (imagens e ícone)
	public static class ResourceManager
	{
		private static readonly Assembly assembly = typeof(ResourceManager).Assembly;

		// Nomes de todos os recursos embutidos
		public static string[] ListResources()
		{
			return assembly.GetManifestResourceNames();
		}

		// Imagem embutida com esse nome, ou null se não existir
		public static Image LoadImage(string nome)
		{
			using (Stream stream = AbrirRecurso(nome))
			{
				// Copia para um Bitmap para não depender do stream aberto
				return stream == null ? null : new Bitmap(Image.FromStream(stream));
			}
		}

		// Ícone embutido com esse nome, ou null se não existir
		public static Icon LoadIcon(string nome)
		{
			using (Stream stream = AbrirRecurso(nome))
			{
				return stream == null ? null : new Icon(stream);
			}
		}

		// Procura o recurso pelo nome do arquivo (ex: "ZenreRo.botoes.png" para "botoes.png")
		private static Stream AbrirRecurso(string nome)
		{
			string recurso = ListResources().FirstOrDefault(r => r == nome || r.EndsWith("." + nome));
			return recurso == null ? null : assembly.GetManifestResourceStream(recurso);
		}
	}
}
