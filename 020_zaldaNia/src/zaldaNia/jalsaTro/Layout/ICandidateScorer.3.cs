/*
 * Declares a scorer that returns a double score for one candidate.
 */
namespace zaldaNia.jalsaTro.Layout{
	public interface ICandidateScorer{
		double Score(rhpeklpksorhsa candidate);
	}
}
