using System.Text;

namespace Sellerix.ByteParser.Generator
{
    /// <summary>
    /// Builds a source file line by line; the indent is written at the start of a line only, so
    /// Write then WriteLine make one line.
    /// </summary>
    public class FileWriter
    {
        private readonly StringBuilder builder = new StringBuilder();

        private int indent;

        private bool atLineStart = true;

        public void Write(string text)
        {
            if (atLineStart)
            {
                builder.Append(' ', indent * 4);
                atLineStart = false;
            }
            builder.Append(text);
        }

        public void WriteLine(string text)
        {
            Write(text);
            builder.AppendLine();
            atLineStart = true;
        }

        public void BeginMethod(string header)
        {
            WriteLine(header);
            WriteLine("{");
            indent++;
        }

        public void EndMethod()
        {
            indent--;
            WriteLine("}");
        }

        public override string ToString()
        {
            return builder.ToString();
        }
    }
}
