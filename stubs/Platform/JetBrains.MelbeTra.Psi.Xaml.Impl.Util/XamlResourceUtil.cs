// Stand-in for the XAML language engine's helpers of resources (an engine, not rebuilt): it reads no resource dictionary
// here, so it finds no resource that already takes a key.
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.Xaml.Impl.Util
{
  public static class XamlResourceUtil
  {
    /// <summary>Whether no resource of the key is declared where the element sees it.</summary>
    public static bool CheckResourceKeyAvailable(ITreeNode element, string key, IDeclaredType type) => true;
  }
}
