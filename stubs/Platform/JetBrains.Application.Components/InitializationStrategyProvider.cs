// Stand-in for the platform's provider of the strategy by which a component container initializes its components (a host piece: the container that calls it is not in this repository).
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Components
{
  public abstract class InitializationStrategyProvider
  {
    protected InitializationStrategyProvider(IThreading threading, IAsyncComposeManager asyncComposeManager)
    {
      Threading = threading;
      AsyncComposeManager = asyncComposeManager;
    }

    public IThreading Threading { get; }

    public IAsyncComposeManager AsyncComposeManager { get; }

    public abstract IInitializationStrategy InitializationStrategy(Lifetime lifetime);
  }
}
