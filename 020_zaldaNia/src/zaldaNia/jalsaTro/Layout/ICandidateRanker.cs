namespace zaldaNia.jalsaTro.Layout {
	using zaldaNia.jalsaTro.Util.Geom;
	using zaldaNia.jalsaTro.Util;
	using zaldaNia.jalsaTro.Algorithms;
	using zaldaNia.jalsaTro.Algorithms.Geometry;
	/// <summary>
	/// Scores a label candidate with a single double.
	/// </summary>
	public interface ICandidateRanker {
		double Rank(Candidate candidate);
	}
}
