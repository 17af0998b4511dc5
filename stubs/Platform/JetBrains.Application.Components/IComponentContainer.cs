// Stand-in for the platform's component container as its components see it: objects put in, and the components it holds.
using System.Collections.Generic;

namespace JetBrains.Application.Components
{
  public interface IComponentContainer
  {
    /// <summary>Puts a ready-made object in, to be taken by the parameters of its types.</summary>
    void Register(object instance);

    /// <summary>The objects put in and the components created that are of the type, here and in the containers it takes
    /// from.</summary>
    IEnumerable<T> GetComponents<T>();

    /// <summary>The threading that the container's components run with: the one it holds, if any.</summary>
    JetBrains.Application.Threading.IThreading Threading { get; }
  }
}
