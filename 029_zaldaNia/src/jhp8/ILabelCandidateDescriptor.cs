/*
 * Read-only description of a label candidate: whether it is external, its penalties for
 * overlapping edges and nodes, and its profit.
 */
namespace jhp8
{
	public interface ILabelCandidateDescriptor
	{
		bool ExternalCandidate
		{
			get;
		}

		double EdgeOverlapPenalty
		{
			get;
		}

		double NodeOverlapPenalty
		{
			get;
		}

		double Profit
		{
			get;
		}
	}
}
