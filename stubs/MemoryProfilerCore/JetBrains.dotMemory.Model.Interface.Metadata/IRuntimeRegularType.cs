// Stand-in for the memory profiler's runtime type that is no array: its declaration and generic arguments.
using System.Collections.Generic;

namespace JetBrains.dotMemory.Model.Interface.Metadata
{
  public interface IRuntimeRegularType : IRuntimeType
  {
    IDeclaredRegularType Declaration { get; }

    IReadOnlyList<IRuntimeType> RuntimeGenerics { get; }
  }
}
