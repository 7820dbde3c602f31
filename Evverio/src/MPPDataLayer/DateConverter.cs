/*
 * Converts a stored day number and a time of day in tenths of a minute to a DateTime; day number
 * -1 gives DateTime.MinValue.
 */
using System;

namespace MPPDataLayer
{
	public class DateConverter
	{
		private DateConverter()
		{}

		public static System.DateTime ToDateTime (long timeOfDay, long dayNumber)
		{
			System.DateTime retVal;
			if (dayNumber == -1)
			{
				retVal = System.DateTime.MinValue;
			}
			else
			{
				retVal = new System.DateTime (1983, 12, 31);
				retVal = retVal.AddDays (dayNumber);
				retVal = retVal.AddMinutes (timeOfDay / 10);

			}
			return retVal;
		}
	}
}
