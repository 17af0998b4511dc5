/*
 * Describes how a label candidate position is weighted: whether it lies outside its owner,
 * penalties for overlapping edges and nodes, and a profit value. The mutable class lets callers
 * set each value, while two shared read-only FixedDescriptor instances with every weight at 1.0
 * cover the external and internal cases, and the static lookups hand out those shared instances.
 */
namespace zaldaNia.jalsaTro.UI.Model
{
    [System.Reflection.Obfuscation(ApplyToMembers = true, Exclude = true, StripAfterObfuscation = false)]
    public class LabelCandidateDescriptor : ILabelCandidateDescriptor
    {
        internal static readonly zaldaNia.Support.ILookupSource ExternalDescriptorLookup;
        internal static readonly zaldaNia.Support.ILookupSource InternalDescriptorLookup;
        public static readonly ILabelCandidateDescriptor ExternalDescriptor;
        public static readonly ILabelCandidateDescriptor InternalDescriptor;

        public bool ExternalCandidate
        {
            get { return externalCandidate;}
            set{ externalCandidate = value;}
        }

        bool externalCandidate;


        /// <summary>
        /// Each weight field starts at 1.0, matching its DefaultValue attribute so that 1.0 is
        /// reported as the default.
        /// </summary>
        private double edgeOverlapPenalty = 1.0;

        [System.ComponentModel.DefaultValue(1.0)]
        public double EdgeOverlapPenalty
        {
            get { return edgeOverlapPenalty;}
            set { edgeOverlapPenalty = value;}
        }


        private double nodeOverlapPenalty = 1.0;

        [System.ComponentModel.DefaultValue(1.0)]
        public double NodeOverlapPenalty
        {
            get { return nodeOverlapPenalty;}
            set { nodeOverlapPenalty = value;}
        }


        private double profit = 1.0;

        [System.ComponentModel.DefaultValue(1.0)]
        public double Profit
        {
            get { return profit;}
            set { profit = value;}
        }

        /// <summary>
        /// Immutable variant: only the external flag varies and every weight is fixed at 1.0, so
        /// instances can be shared. The attribute marks its instances as singletons when written to
        /// GraphML.
        /// </summary>
        [zaldaNia.jalsaTro.GraphML.Writer.SingletonSerialization(ContainerTypes = new [] {typeof(LabelCandidateDescriptor)})]
        sealed class FixedDescriptor :
            ILabelCandidateDescriptor
        {
            readonly bool isExternal;

            public FixedDescriptor(bool isExternal)
            {
                this.isExternal = isExternal;
            }

            public bool ExternalCandidate
            {
                get { return isExternal; }
            }

            public double EdgeOverlapPenalty
            {
                get { return 1.0; }
            }

            public double NodeOverlapPenalty
            {
                get { return 1.0; }
            }

            public double Profit
            {
                get { return 1.0; }
            }
        }


        static LabelCandidateDescriptor()
        {
            // The descriptors are assigned before the lookups that return them; each lookup
            // ignores its subject and returns its descriptor only when ILabelCandidateDescriptor
            // is requested, otherwise null.
            ExternalDescriptor = new FixedDescriptor(true);
            InternalDescriptor = new FixedDescriptor(false);
            ExternalDescriptorLookup = new zaldaNia.Support.DelegateLookup((subject, type) => type==typeof(ILabelCandidateDescriptor)?ExternalDescriptor:null);
            InternalDescriptorLookup = new zaldaNia.Support.DelegateLookup((subject, type) => type==typeof(ILabelCandidateDescriptor)?InternalDescriptor:null);
        }
    }
}
