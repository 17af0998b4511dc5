/*
 * Describes a label candidate: whether it is external, its edge and node overlap penalties, and
 * its profit.
 */
namespace zxGs
{
    public interface ILabelCandidateDescriptor
    {
        bool ExternalCandidate { get; }
        double EdgeOverlapPenalty { get; }
        double NodeOverlapPenalty { get; }
        double Profit { get; }
    }
}
