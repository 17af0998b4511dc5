using zaldaNia.Algorithms;

namespace qAP9
{
	/// <summary>
	/// All keys that were used in the orthogonal layouter
	/// </summary>
	// MelbeTra disable once InconsistentNaming
	internal static class yViO
	{
		public static readonly phhg<bool> IVi1 = new phhg<bool>(typeof (yViO), "LayouterCompanion", "FixedEdgesDpKey");
	}
}
