/*
 * Keeps a token in a named file: Save overwrites the file, and Read returns the first line, or an
 * empty string when the file does not exist.
 */
using System.IO;

namespace Ixrarel.Authorization.Client
{
	public class FileTokenPersistor : ITokenPersistor
	{
		private readonly string fileName;

		public FileTokenPersistor(string fileName)
		{
			this.fileName = fileName;
		}

		public void Save(string token)
		{
			using (var sw = new StreamWriter(fileName))
			{
				sw.Write(token);
			}
		}

		public string Read()
		{
			try
			{
				using (var sr = new StreamReader(fileName))
				{
					return sr.ReadLine();
				}
			}
			catch (FileNotFoundException)
			{
				return "";
			}
		}
	}
}
