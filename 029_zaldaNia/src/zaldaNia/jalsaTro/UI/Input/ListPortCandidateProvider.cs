namespace zaldaNia.jalsaTro.UI.Input {
    using System.Collections.Generic;
    using zaldaNia.Canvas.Input;
    using zaldaNia.jalsaTro.UI.Model;
    using zaldaNia.Canvas;
    using zaldaNia.Support.Annotations;

    /// <summary>
    /// A port candidate provider that provides the candidates held in a list.
    /// </summary>
    public class ListPortCandidateProvider : PortCandidateProviderBase {
        /// <summary>
        /// Adds a new candidate for the given port owner and location.
        /// </summary>
        public virtual IPortCandidate Add([NotNull]IPortOwner owner, [NotNull]IPortLocationModelParameter location) {
            // The candidate is created by the base class, stored, and returned so the caller can
            // adjust it.
            return Add(CreateCandidate(owner, location));
        }

        /// <summary>
        /// Gets the list containing the port candidates for this provider.
        /// </summary>
        public IList<IPortCandidate> PortCandidates { get { return portCandidates; } }

        /// <summary>
        /// Adds candidates for each existing port.
        /// </summary>
        public virtual void AddPorts([NotNull]IPortOwner owner) {
            foreach (var port in owner.Ports) {
                // One candidate is added per existing port. Calling this twice adds each port
                // twice, because Add does not check for duplicates.
                Add(new PortCandidate(port));
            }
        }

        /// <summary>
        /// Adds the given candidate and returns it.
        /// </summary>
        public virtual IPortCandidate Add(IPortCandidate candidate) {
            // Every candidate is appended, including duplicates and null.
            portCandidates.Add(candidate);
            return candidate;
        }

        protected override IEnumerable<IPortCandidate> GetPortCandidates(IInputModeContext context) {
            // This returns the stored list itself, so later additions show up for anyone holding
            // the enumeration.
            return portCandidates;
        }

        ///<summary>Internal list containing the port candidates.</summary>
        private readonly IList<IPortCandidate> portCandidates = new List<IPortCandidate>();
    }
}
