// Stand-in for the platform's list of the components of a type, all of them made by the time it is given.
using System.Collections.Generic;

namespace JetBrains.Application.Components
{
  public interface IReadyImmutableList<out T> : IReadOnlyList<T>
  {
  }
}
