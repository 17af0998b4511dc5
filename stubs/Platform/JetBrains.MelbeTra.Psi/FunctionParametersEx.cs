// Stand-in for the product's parameters of a function; none for a function that doesn't name them.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Psi
{
  public static class FunctionParametersEx
  {
    extension(IFunction function)
    {
      public IList<IParameter> Parameters => (function as IParametersOwner)?.Parameters ?? new IParameter[0];
    }
  }
}
