// Stand-in for the product's element that takes parameters (a function, an indexer).
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Psi
{
  public interface IParametersOwner : IClrDeclaredElement
  {
    IList<IParameter> Parameters { get; }
  }
}
