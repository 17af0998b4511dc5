using System;

namespace qAP9
{
	
	[Serializable]
	public class Phlt : Exception
	{
		public Phlt([CanBeNull] string msg)
			: base(msg)
		{
		}

		public Phlt()
			: this(string.Empty)
		{
		}
	}
}
