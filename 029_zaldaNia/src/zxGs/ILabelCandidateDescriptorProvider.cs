/*
 * Returns the descriptor for a label under a given layout parameter, which may be null.
 */
namespace zxGs
{
    public interface ILabelCandidateDescriptorProvider
    {
        [CanBeNull]
        ILabelCandidateDescriptor GetDescriptor([Fxfb] sxyv label, [Fxfb] Tx8L layoutParameter);
    }
}
