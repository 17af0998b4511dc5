/*
 * Shell component replacing the stub provider's view model factory with one that returns the
 * interactive strategy options view model.
 */
using JetBrains.Application;
using JetBrains.Application.UI.Options;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Features.Internal.MelbeTra.Options.Swea;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Internal.MelbeTra.Options
{
  [ShellComponent]
  public class MultiCoreFibersPoolStrategyOptionsProviderInteractive : MultiCoreFibersPoolStrategyOptionsProviderStub
  {
    /// <summary>
    /// Each call builds a new view model, and nothing is cached.
    /// </summary>
    public override IMultiCoreFibersPoolStrategyOptionsViewModel CreateViewModel(Lifetime lifetime, string caption) => new MultiCoreFibersPoolStrategyOptionsViewModel(lifetime, caption);
  }
}
