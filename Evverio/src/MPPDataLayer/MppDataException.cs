/*
 * Exception subclass whose three constructors pass an optional message and inner exception
 * straight to Exception.
 */
using System;

namespace MPPDataLayer
{
	public class MppDataException : Exception
	{
		public MppDataException()
		{
		}

		public MppDataException(string message) : base(message)
		{
		}

		public MppDataException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
