/*
 * Pairs an attempt to disable XAML tag auto-update, which reports success as a bool, with a
 * re-enable call that reports nothing.
 */
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Rd.Reflection;

namespace JetBrains.PsiFeatures.VisualStudio.Protocol.Frontend.IDE.Xaml
{
  [RdRpc]
  [FrontendSolutionComponentInterface]
  public interface IDisableXamlAutoUpdateTagBackToFrontInterop
  {
    bool TryDisableXamlAutoUpdateTag();
    void TryEnableXamlAutoUpdateTag();
  }
}
