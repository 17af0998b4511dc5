namespace zaldaNia.jalsaTro.UI.Model
{
	public interface ILabelCandidateDescriptor
	{
		bool ExternalCandidate { get; }

		double EdgeOverlapPenalty { get; }

		double NodeOverlapPenalty { get; }

		double Profit { get; }
	}
}
