using System;

namespace zaldaNia.jalsaTro.Algorithms
{
	/// <summary>
	/// Indicates that a computation has been aborted because it wasn't making any progress.
	/// </summary>
	[Serializable]
	public class AlgorithmException : Exception
	{

		public AlgorithmException(string msg) : base(msg) {}

		public AlgorithmException() : this(string.Empty) {}

		/// <summary>
		/// Throws an <see cref="AlgorithmException"/> if assertions are currently enabled.
		/// </summary>
		/// <remarks>
		/// This method is intended to be used when indicating a lack of progress during a loop is considered to be an algorithmic bug or
		/// insufficient precision.
		/// Use ordinary runtime exceptions instead, when this can be caused by invalid user input, e.g. when there are intended limits
		/// on the number of iterations.
		/// </remarks>
		public static void check() 
		{
			check(string.Empty);
		}

		/// <summary>
		/// Throws an <see cref="AlgorithmException"/> with the specified message if assertions are currently enabled.
		/// </summary>
		/// <remarks>
		/// This method is intended to be used when indicating a lack of progress during a loop is considered to be an algorithmic bug or
		/// insufficient precision.
		/// Use ordinary runtime exceptions instead, when this can be caused by invalid user input, e.g. when there are intended limits
		/// on the number of iterations.
		/// </remarks>
		/// <param name="msg">Exception message explaining the cause.</param>
		public static void check(string msg)
		{
			// Without assertions enabled, this call returns and nothing is thrown.
			if (Clock.AssertionsEnabled()) throw new AlgorithmException(msg);
		}
	}
}
