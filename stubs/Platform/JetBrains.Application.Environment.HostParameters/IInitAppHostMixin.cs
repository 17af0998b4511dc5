// Stand-in for the platform's mixin of a host that does its work when the host starts, for the host's lifetime, at its
// level of the initialization.
using JetBrains.Lifetimes;

namespace JetBrains.Application.Environment.HostParameters
{
  public interface IInitAppHostMixin
  {
    void InitHost(Lifetime lifetime);

    HostInitLevels Priority { get; }
  }
}
