/*
 * Base diagram node for architecture graphs that adds incoming and outgoing edge sets to the
 * element base. Both constructors create empty sets and mark the node valid; one binds through a
 * pointer and the other leaves the node unbound. Dump writes nothing.
 */
using System.Collections.Generic;
using System.IO;
using JetBrains.ProjectModel;
using JetBrains.UI.Diagramming;
using JetBrains.UI.Diagramming.API;

namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams
{
    public class ArchitectureGraphNodeBase : ArchitectureGraphElementBase, IDiagramGraphNode
    {
        /// <summary>
        /// Exposed as mutable collections through Incoming and Outcoming. Being hash sets, they
        /// keep each edge only once, using the edge's own equality.
        /// </summary>
        private readonly ICollection<IDiagramGraphEdge> myIncoming;
        private readonly ICollection<IDiagramGraphEdge> myOutgoing;

        protected ArchitectureGraphNodeBase(ISolution solution, IProjectModelElementPointer pointer, string solutionIdentifier, string name)
            : base(solution, pointer, solutionIdentifier, name)
        {
            myOutgoing = new JetHashSet<IDiagramGraphEdge>();
            myIncoming = new JetHashSet<IDiagramGraphEdge>();
            IsValid = true;
        }

        protected ArchitectureGraphNodeBase(string solutionIdentifier, string name)
            : base(solutionIdentifier, name)
        {
            myOutgoing = new JetHashSet<IDiagramGraphEdge>();
            myIncoming = new JetHashSet<IDiagramGraphEdge>();
            IsValid = true;
        }

        public ICollection<IDiagramGraphEdge> Outcoming
        {
            get { return myOutgoing; }
        }

        public ICollection<IDiagramGraphEdge> Incoming
        {
            get { return myIncoming; }
        }

        public void Dump(TextWriter writer)
        {
        }
    }
}
