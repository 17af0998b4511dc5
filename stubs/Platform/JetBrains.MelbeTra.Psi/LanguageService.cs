// Stand-in for the product's service of a language: how code of it uses what a reference refers to.
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi
{
  public abstract class LanguageService
  {
    public abstract ReferenceAccessType GetReferenceAccessType(IReference reference);
  }
}
