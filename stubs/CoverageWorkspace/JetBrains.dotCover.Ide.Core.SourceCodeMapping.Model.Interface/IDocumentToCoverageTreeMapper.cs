// Stand-in for the coverage tool's mapping of a place in a source document to the node of a snapshot's coverage tree
// that holds the code there.
using JetBrains.DocumentModel;
using JetBrains.dotCover.Shared.LightContainer;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;

namespace JetBrains.dotCover.Ide.Core.SourceCodeMapping.Model.Interface
{
  public interface IDocumentToCoverageTreeMapper
  {
    /// <summary>False when no node of the snapshot holds the code at the offset.</summary>
    bool TryGetCoverageNodeIdByDocumentOffset(DocumentOffset offset, ILightContainer snapshotContainer, out CoverageNodeId nodeId);
  }
}
