using JetBrains.Application.Components;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.TestFramework.Application.Zones;
using JetBrains.TestFramework.Components.Mode;
using JetBrains.Threading;
using NUnit.Framework;

namespace JetBrains.TestFramework.Tests
{
  /// <summary>The test environment of tests run with asynchronous behaviour prohibited.</summary>
  public interface IAsyncProhibitedEnvZone : ITestsEnvZone
  {
  }

  /// <summary>A test assembly that asks for asynchronous behaviour prohibited: the environment's
  /// <see cref="AsyncBehaviorProhibited"/> keeps the dispatcher from working asynchronously while no allowance lives.</summary>
  [TestFixture]
  public class AsyncBehaviorProhibitedTests : TestEnvironmentAssembly<IAsyncProhibitedEnvZone>
  {
    public override bool IsRunningTestsWithAsyncBehaviorProhibited => true;

    [Test]
    public void AsyncBehaviorIsProhibitedAgainWhenTheAllowanceEnds()
    {
      var prohibited = RunningEnvironment.Value.Container.GetComponent<AsyncBehaviorProhibited>();
      var dispatcher = JetDispatcher.CurrentDispatcher;
      Assert.That(dispatcher.IsAsyncBehaviorProhibited, Is.True);

      var allowance = new LifetimeDefinition();
      prohibited.SetAsyncBehaviorAllowed(allowance.Lifetime);
      Assert.That(dispatcher.IsAsyncBehaviorProhibited, Is.False);
      allowance.Terminate();
      Assert.That(dispatcher.IsAsyncBehaviorProhibited, Is.True);
    }
  }
}
