/*
 * Lets a test receive a component container as its site for the given lifetime.
 */
using JetBrains.Annotations;
using JetBrains.Application.Components;
using JetBrains.Lifetimes;

namespace JetBrains.Platform.Test.Integration.FrameworkCommon.Server
{
  public interface ITestWithSite
  {
    void SetSite([NotNull] Lifetime lifetime, [NotNull] IComponentContainer site);
  }
}
