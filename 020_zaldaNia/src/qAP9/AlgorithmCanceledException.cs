/*
 * Exception thrown when a running algorithm is canceled; the parameterless constructor passes an
 * empty message.
 */
using System;

namespace qAP9
{
	
	[Serializable]
	public class AlgorithmCanceledException : Exception
	{
		public AlgorithmCanceledException([CanBeNull] string msg)
			: base(msg)
		{
		}

		public AlgorithmCanceledException()
			: this(string.Empty)
		{
		}
	}
}
