// Stand-in for the platform's extender of a component container: it makes components that the container's catalog does not hold.
using System.Collections.Generic;

namespace JetBrains.Application.Components
{
  public interface IComponentContainerExtender
  {
    /// <summary>The components that the extender made.</summary>
    IEnumerable<object> CreatedComponents { get; }
  }
}
