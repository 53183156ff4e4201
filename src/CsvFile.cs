using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ReadWriteCsv
{
    /// <summary>
    /// Uma linha do arquivo CSV: a lista dos seus valores.
    /// </summary>
    public class CsvRow : List<string>
    {
    }

    /// <summary>
    /// Escreve linhas CSV; um valor com vírgula ou aspas vai entre aspas, com as aspas dobradas.
    /// </summary>
    public class CsvFileWriter : StreamWriter
    {
        public CsvFileWriter(string path, bool append)
            : base(path, append)
        {
        }

        public void WriteRow(CsvRow row)
        {
            StringBuilder line = new StringBuilder();
            for (int i = 0; i < row.Count; i++)
            {
                if (i > 0)
                {
                    line.Append(',');
                }
                string value = row[i] ?? "";
                if (value.IndexOfAny(new char[] { ',', '"' }) >= 0)
                {
                    value = "\"" + value.Replace("\"", "\"\"") + "\"";
                }
                line.Append(value);
            }
            WriteLine(line.ToString());
        }
    }

    /// <summary>
    /// Lê linhas CSV escritas por CsvFileWriter; linhas em branco são puladas.
    /// </summary>
    public class CsvFileReader : StreamReader
    {
        public CsvFileReader(string path)
            : base(path)
        {
        }

        /// <summary>
        /// Preenche row com os valores da próxima linha; false no fim do arquivo.
        /// </summary>
        public bool ReadRow(CsvRow row)
        {
            row.Clear();
            string line;
            do
            {
                line = ReadLine();
                if (line == null)
                {
                    return false;
                }
            } while (line.Trim().Length == 0);

            StringBuilder value = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        value.Append('"');
                        i++;
                    }
                    else if (c == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        value.Append(c);
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',')
                {
                    row.Add(value.ToString());
                    value.Clear();
                }
                else
                {
                    value.Append(c);
                }
            }
            row.Add(value.ToString());
            return true;
        }
    }
}
