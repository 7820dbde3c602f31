/*
 * Turns RTF bytes into text by reading istream byte by byte to its end and writing only the bytes
 * that fall outside control words and group openings to ostream; neither stream is closed.
 */
using System.IO;
using System.IO.Compression;

namespace Common
{
  public class RtfDecoder
  {
    private RtfDecoder() { }

    #region Static Functions
    public static void Decode(Stream istream, Stream ostream)
    {
      bool output = false;
      int last = 0, current;
      int depth = 0, groupDepth = 0;

      while ((current = istream.ReadByte()) != -1)
      {
        switch (current)
        {
          // For "\b hello" at depth 0, the backslash turns output off, "b" is dropped, this space
          // turns output back on without being written, and "hello" is copied.
          case ' ':
            //a space ends a control word
            if (!output && depth == groupDepth)
            {
              output = true;
              continue;
            }
            break;
          case '\n':
          case '\r':
            output = true;
            break;
          case '{':
            if (last == '\\')
              output = true;
            else
            {
              output = false;
              // groupDepth keeps the old depth, so the space test stays false inside the group
              // until the matching '}' makes the two equal again.
              groupDepth = depth++;
            }
            break;
          case '}':
            output = true;
            if (last != '\\')
            {
              depth--;
              groupDepth = depth;
              continue;
            }
            break;
          case '\\':
            output = (last == '\\'); //an escaped backslash is text
            break;
        }

        if (output)
          ostream.WriteByte((byte)current);

        last = current;
      }
    }
    #endregion
  }
}
