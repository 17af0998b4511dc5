// Stand-in for the product's generic type element: its type parameters with those of its containing types.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Psi
{
  public interface IGenericTypeElement : ITypeElement
  {
    IList<ITypeParameter> TypeParameters { get; }
  }
}
