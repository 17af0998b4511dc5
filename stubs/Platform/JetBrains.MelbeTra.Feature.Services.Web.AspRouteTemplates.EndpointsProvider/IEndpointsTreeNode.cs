// Stand-in for the web engine's node of the tree of a module's endpoints (an engine, not rebuilt): the module, the
// endpoints at the node's path, its children and its full path.
using System.Collections.Generic;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Feature.Services.Web.AspRouteTemplates.EndpointsProvider
{
  public interface IEndpointsTreeNode
  {
    IPsiModule PsiModule { get; }

    IReadOnlyCollection<object> Endpoints { get; }

    IEnumerable<IEndpointsTreeNode> Children { get; }

    string GetFullPath();
  }
}
