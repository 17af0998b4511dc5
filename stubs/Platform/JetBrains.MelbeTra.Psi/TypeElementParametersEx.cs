// Stand-in for the product's type parameters of a type element and the types that contain it (the code model is an
// engine, not rebuilt: its elements give theirs where they are generic).
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Psi
{
  public static class TypeElementParametersEx
  {
    public static IList<ITypeParameter> GetAllTypeParameters(this ITypeElement typeElement) =>
      (typeElement as IGenericTypeElement)?.TypeParameters ?? new ITypeParameter[0];
  }
}
