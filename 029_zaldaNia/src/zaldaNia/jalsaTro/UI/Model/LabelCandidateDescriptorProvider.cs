/*
 * Supplies one fixed label candidate descriptor, possibly null, for every label and parameter; the
 * two static instances wrap the shared external and internal descriptors.
 */
namespace zaldaNia.jalsaTro.UI.Model
{
    public sealed class LabelCandidateDescriptorProvider 
        : ILabelCandidateProvider
    {
        private readonly ILabelCandidateDescriptor descriptor;
        public LabelCandidateDescriptorProvider([zaldaNia.Support.Annotations.CanBeNull] ILabelCandidateDescriptor descriptor)
        {
            this.descriptor = descriptor;
        }

        /// <summary>
        /// Ignores both arguments, so every candidate of every label gets the same descriptor.
        /// </summary>
        public ILabelCandidateDescriptor GetDescriptor(ILabel label, ILabelModelParameter parameter)
        {
            return descriptor;
        }

        public static readonly ILabelCandidateProvider ExternalDescriptorProvider
            = new LabelCandidateDescriptorProvider(zaldaNia.jalsaTro.UI.Model.LabelCandidateDescriptor.ExternalDescriptor);


        public static readonly ILabelCandidateProvider InternalDescriptorProvider
            = new LabelCandidateDescriptorProvider(LabelCandidateDescriptor.InternalDescriptor);
    }
}
