// Stand-in for the platform's enumerable that does not change once made: a component's parameter of it takes all the
// components of the item's type.
using System.Collections.Generic;

namespace JetBrains.Application.Components
{
  public interface IImmutableEnumerable<out T> : IEnumerable<T>
  {
  }
}
