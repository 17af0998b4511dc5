// Stand-in for the platform's handle of a declared element that a tree presents, qualified by its container when its
// name alone would not tell it from others.
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Feature.Services.Tree
{
  public class PresentableDeclaredElementEnvoy : IDeclaredElementEnvoy
  {
    private readonly DeclaredElementEnvoy<IDeclaredElement> myEnvoy;

    public PresentableDeclaredElementEnvoy(DeclaredElementEnvoy<IDeclaredElement> envoy, bool qualify)
    {
      myEnvoy = envoy;
      Qualify = qualify;
    }

    public bool Qualify { get; }

    public object Substitution => myEnvoy.Substitution;

    public IDeclaredElement GetValidDeclaredElement() => myEnvoy.GetValidDeclaredElement();
  }
}
