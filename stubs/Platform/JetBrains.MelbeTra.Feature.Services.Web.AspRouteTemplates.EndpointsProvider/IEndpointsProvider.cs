// Stand-in for the web engine's provider of a solution's endpoints (an engine, not rebuilt): the roots of the tree of
// endpoints, one per module.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Feature.Services.Web.AspRouteTemplates.EndpointsProvider
{
  public interface IEndpointsProvider
  {
    IEnumerable<IEndpointsTreeNode> GetEndpointsTreeRoots();
  }
}
