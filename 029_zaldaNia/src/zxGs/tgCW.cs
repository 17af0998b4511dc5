/*
 * Gives every candidate of every label one fixed descriptor, set at construction and possibly
 * null. ExternalProvider and InternalProvider are shared instances holding the external and
 * internal descriptors.
 */
using zaldaNia.Annotations;
using zaldaNia.Graph;
using zaldaNia.Graph.LabelModels;

#nullable enable
namespace zxGs
{
    public sealed class tgCW : CgQa
    {
        private readonly CandidateDescriptor _descriptor;
        public tgCW([CanBeNull] CandidateDescriptor descriptor)
        {
            _descriptor = descriptor;
        }
        /// <summary>
        /// Both arguments are ignored.
        /// </summary>
        public CandidateDescriptor GetDescriptorForCandidate(ILabel label, ILabelModelParameter parameter)
        {
            return _descriptor;
        }

        [NotNull]
        public static readonly CgQa ExternalProvider = new tgCW(LabelCandidateDescriptor.ExternalDescriptor);

        [NotNull]
        public static readonly CgQa InternalProvider = new tgCW(LabelCandidateDescriptor.InternalDescriptor);
    }
}
