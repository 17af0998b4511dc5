/*
 * Supplies port candidates for an existing edge. Each query returns a one-element list built
 * through the overridable CreateCandidate: incoming uses the edge's source port, and outgoing uses
 * its target port.
 */
using System.Collections.Generic;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Model;
namespace zaldaNia.jalsaTro.UI.Input
{
	public class EdgePortCandidateProvider : ICandidateProvider
	{
        protected readonly IEdge edge;
        public EdgePortCandidateProvider(IEdge edge)
        {
            this.edge = edge;
        }
        protected virtual PortCandidate CreateCandidate(IInputModeContext context, IPort port)
        {
            return new PortCandidate(port);
        }
        public virtual IEnumerable<IPortCandidate> GetIncomingCandidates(IInputModeContext context)
        {
            return new List<IPortCandidate>() { CreateCandidate(context, edge.SourcePort) };
        }
        public virtual IEnumerable<IPortCandidate> GetOutgoingCandidates(IInputModeContext context)
        {
            return new List<IPortCandidate>() { CreateCandidate(context, edge.TargetPort) };
        }
	}
}
