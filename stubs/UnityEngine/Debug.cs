// Stand-in for Unity's UnityEngine.Debug: messages go to standard output (errors and exceptions to standard error).
using System;

namespace UnityEngine
{
	public class Debug
	{
		public static void Log(object message)
		{
			Console.Out.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.Out.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
		}

		public static void LogException(Exception exception)
		{
			Console.Error.WriteLine(exception);
		}

		public static void LogException(Exception exception, Object context)
		{
			LogException(exception);
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message)
		{
		}
	}
}
