// Stand-in for the product's declared element of a handle with the substitution it was taken with; null after it has gone.
namespace JetBrains.MelbeTra.Psi
{
  public static class DeclaredElementEnvoyEx
  {
    public static DeclaredElementInstance GetValidDeclaredElementInstance(this IDeclaredElementEnvoy envoy)
    {
      var element = envoy?.GetValidDeclaredElement();
      var substitution = (envoy as JetBrains.MelbeTra.Feature.Services.Tree.PresentableDeclaredElementEnvoy)?.Substitution;
      return element == null ? null : new DeclaredElementInstance(element, substitution as JetBrains.MelbeTra.Psi.Resolve.ISubstitution);
    }
  }
}
