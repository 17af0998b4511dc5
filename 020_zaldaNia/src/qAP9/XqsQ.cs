using System;

namespace qAP9
{
	/// <summary>
	/// logging facility
	/// </summary>
	class XqsQ
	{
		private static string Kqsz;

		public static readonly int wqaA;

		public static void b(int lvl, string message)
		{
			if (wqaA < lvl)
				return;
			System.Console.Out.WriteLine(message);
		}

		/// <summary>
		/// Writes the given object to the error stream. If it is an exception,
		/// its stack trace is also written to the error stream.
		/// </summary>
		/// <param name="message"></param>
		public static void d(object message)
		{
			System.Console.Error.WriteLine(message);
			if (message is Exception)
			{
				gqw7.a((Exception)message,
					System.Console.Error);
			}
		}

		/// <summary>
		/// Writes the given object to the error stream.
		/// </summary>
		/// <param name="message"></param>
		public static void c(object message)
		{
			System.Console.Error.Write(message);
		}

		/// <summary>
		/// Writes the given message together with the fully qualified class name
		/// of the source as a line to the error stream, if the class has been
		/// selected for logging.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="message"></param>
		public static void c(object source, object message)
		{
			if (b(source))
			{
				System.Console.Error.WriteLine(source.GetType().FullName +
						" : " + (message == null ? null :
							message.ToString()));
			}
		}

		/// <summary>
		/// Writes the given message together with the fully qualified class name
		/// of the source as a line to the error stream, if the level is enabled
		/// and the class has been selected for logging.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="lvl"></param>
		/// <param name="message"></param>
		public static void a(object source, int lvl, object message)
		{
			if (lvl <= wqaA && b(source))
			{
				System.Console.Error.WriteLine(source.GetType().FullName +
						" : " + (message == null ? null :
							message.ToString()));
			}
		}

		/// <summary>
		/// Writes the given message together with the fully qualified class name
		/// of the source to the error stream, if the class has been selected
		/// for logging.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="message"></param>
		public static void b(object source, object message)
		{
			if (b(source))
			{
				System.Console.Error.Write(source.GetType().FullName +
						" : " + (message == null ? null :
							message.ToString()));
			}
		}

		/// <summary>
		/// Checks wether the given class has been selected for logging.
		/// Logger classes are specified as colon separated list of class name prefixes
		/// </summary>
		/// <param name="source"></param>
		public static bool b(object source)
		{
			return a(source.GetType().FullName);
		}

		/// <summary>
		/// Checks wether the given class has been selected for logging.
		/// Logger classes are specified as colon separated list of class name prefixes
		/// </summary>
		/// <param name="className"></param>
		public static bool a(string className)
		{
			string list = Kqsz;
			if (list == null)
			{
				return false;
			}
			int start = -1;
			int end = list.IndexOf(':', start + 1);
			while (end > start)
			{
				string prefix = gqw7.a(list, start + 1, end);
				if (prefix.Length > 0 && className.StartsWith(prefix))
				{
					return true;
				}
				start = end;
				end = list.IndexOf(':', start + 1);
			}
			end = list.Length;
			if (end <= start + 1)
			{
				return false;
			}
			string last = gqw7.a(list, start + 1, end);
			return last.Length > 0 && className.StartsWith(last);
		}

		/// <summary>
		/// Writes the given message together with the fully qualified class name
		/// of the source to the error stream and throws an exception with the
		/// same text.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="message"></param>
		public static void a(object source, object message)
		{
			System.Console.Error.WriteLine(source.GetType().FullName +
					" : " + (message == null ? null :
						message.ToString()));
			throw new Exception(source.GetType().FullName + " : " + (message == null
					? null : message.ToString()));
		}

		/// <summary>
		/// Prints a FATAL message and throws an exception
		/// </summary>
		/// <param name="message"></param>
		public static void a(object message)
		{
			System.Console.Error.WriteLine("FATAL: " + (message == null ?
				null : message.ToString()));
			throw new Exception("FATAL: " + (message == null ?
				null : message.ToString()));
		}

		/// <summary>
		/// Writes the given text to the output stream, if the level is enabled.
		/// </summary>
		/// <param name="lvl"></param>
		/// <param name="message"></param>
		public static void a(int lvl, string message)
		{
			if (wqaA >= lvl)
			{
				System.Console.Out.Write(message);
			}
		}

		public static void a(Exception e)
		{
			gqw7.a(e, System.Console.Error);
		}

		/// <summary>
		/// Writes the current stack trace to the error stream.
		/// </summary>
		public static void a()
		{
			a(new Exception());
		}
	}
}
