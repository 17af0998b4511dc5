/*
 * Assigns a double score to one label candidate.
 */
namespace zaldaNia.jalsaTro.Layout {
	public interface ICandidateScorer {
		double Score(LabelCandidate candidate);
	}
}
