// Stand-in for the product's provider of the view model of the multi-core fibers pool's strategy option, as a host
// without UI has it: it makes none, and an interactive host's provider derives from it.
using JetBrains.Lifetimes;

namespace JetBrains.MelbeTra.Features.Internal.MelbeTra.Options.Swea
{
  public class MultiCoreFibersPoolStrategyOptionsProviderStub
  {
    public virtual IMultiCoreFibersPoolStrategyOptionsViewModel CreateViewModel(Lifetime lifetime, string caption) => null;
  }
}
