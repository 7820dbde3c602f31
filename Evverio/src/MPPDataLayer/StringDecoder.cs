using System.Text;

namespace MPPDataLayer
{
	public class StringDecoder
	{
		private StringDecoder()
		{}

		/// <summary>
		/// Stops at the first two-byte character whose two bytes are both zero.
		/// </summary>
		public static string DecodeUnicode (byte[] data)
		{
			return Decode (data, Encoding.Unicode, 2);
		}

		public static string DecodeAscii (byte[] data)
		{
			return Decode (data, Encoding.ASCII, 1);
		}

		// Decodes up to the first null character.
		private static string Decode (byte[] data, Encoding encoding, int charSize)
		{
			int length = data.Length;
			// Only characters whose bytes are all zero end the string, so for Unicode a zero byte
			// such as in 'A' (41 00) or U+0100 (00 01) does not.
			for (int i = 0; i < length; i += charSize)
			{
				if (data[i] == 0 && (charSize == 1 || i + 1 == length || data[i + 1] == 0))
				{
					length = i;
					break;
				}
			}
			return encoding.GetString (data, 0, length);
		}
	}
}
