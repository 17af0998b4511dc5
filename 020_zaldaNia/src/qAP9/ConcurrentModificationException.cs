/*
 * Signals that an ObjectHashMap changed while one of its entry-set iterators was walking it.
 */
using System;

namespace qAP9
{
	[Serializable]
	internal class ConcurrentModificationException : System.Exception
	{
		public ConcurrentModificationException()
		{
		}

		public ConcurrentModificationException(string message) : base(message)
		{
		}
	}
}
