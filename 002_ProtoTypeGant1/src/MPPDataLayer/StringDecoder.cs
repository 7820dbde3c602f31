using System.Text;

namespace MPPDataLayer
{
	public class StringDecoder
	{
		private StringDecoder()
		{}

		/// <summary>
		/// Stops at the first two-byte character whose first byte is zero.
		/// </summary>
		public static string DecodeUnicode (byte[] data)
		{
			return Decode (data, Encoding.Unicode, 2);
		}

		public static string DecodeAscii (byte[] data)
		{
			return Decode (data, Encoding.ASCII, 1);
		}

		// Decodes up to the first zero byte found at a character boundary.
		private static string Decode (byte[] data, Encoding encoding, int charSize)
		{
			int length = data.Length;
			// Only bytes at character boundaries are tested, so for Unicode a zero high byte such
			// as in 'A' (41 00) does not end the string.
			for (int i = 0; i < length; i += charSize)
			{
				if (data[i] == 0)
				{
					length = i;
					break;
				}
			}
			return encoding.GetString (data, 0, length);
		}
	}
}
