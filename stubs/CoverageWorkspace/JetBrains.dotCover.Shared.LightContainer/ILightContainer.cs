// Stand-in for the coverage tool's light component container: the components of a workspace, a snapshot or their
// presentations, found by type.
using System.Collections.Generic;

namespace JetBrains.dotCover.Shared.LightContainer
{
  public interface ILightContainer
  {
    /// <summary>The component of the type; null when the container has none.</summary>
    T TryGetComponent<T>() where T : class;

    /// <summary>The component of the type; throws when the container has none.</summary>
    T GetComponent<T>() where T : class;

    IEnumerable<T> GetComponents<T>() where T : class;
  }
}
