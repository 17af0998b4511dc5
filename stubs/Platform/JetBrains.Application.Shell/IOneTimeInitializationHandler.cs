// Stand-in for the platform's handler of the product's first run (e.g. importing settings of an older version).
using JetBrains.Lifetimes;

namespace JetBrains.Application.Shell
{
  public interface IOneTimeInitializationHandler
  {
    void OneTimeInitialize(Lifetime lifetime);
  }
}
