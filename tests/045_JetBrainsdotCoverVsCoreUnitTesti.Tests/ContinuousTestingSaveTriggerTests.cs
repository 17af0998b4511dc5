/*
 * Checks that two document saves raised together start continuous testing once. It also checks
 * that, while the suspender reports suspension, neither a document save nor the IDE's save command
 * starts it. Events are raised on the DTE mock's document events.
 */
using System;
using System.Linq;
using EnvDTE;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.ContinuousTesting;
using JetBrains.Lifetimes;
using JetBrains.Threading;
using JetBrains.VsIntegration.Shell;
using Moq;
using NUnit.Framework;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Tests
{
  [TestFixture]
  public class ContinuousTestingSaveTriggerTests
  {
    [Test]
    public void SavesCloseTogetherStartContinuousTestingOnceAndNotWhileItIsSuspended()
    {
      using var lifetime = new LifetimeDefinition();
      var ide = new CoverageIde(lifetime.Lifetime);
      // The DTE mock returns mocks as default values, so its document events can be taken back as
      // a Mock and events raised on them.
      var documentEvents = Mock.Get(ide.VisualStudio.Events.DocumentEvents);
      var fired = 0;
      ide.Solution.GetComponents<IContinuousTestingTrigger>().Single().Fired.Advise(lifetime.Lifetime, _ => fired++);

      documentEvents.Raise(events => events.DocumentSaved += null, (Document) null);
      documentEvents.Raise(events => events.DocumentSaved += null, (Document) null);
      JetDispatcher.Run(() => fired == 0, TimeSpan.FromSeconds(5));
      // Pumps a little longer so that a second, late firing would be counted.
      JetDispatcher.Run(TimeSpan.FromMilliseconds(300));
      Assert.That(fired, Is.EqualTo(1));

      // The suspender mock reads this field on each call.
      ide.ContinuousTestingSuspended = true;
      documentEvents.Raise(events => events.DocumentSaved += null, (Document) null);
      ide.Shell.GetComponents<VsSaveMonitor>().Single().SaveExecuted.Fire();
      JetDispatcher.Run(TimeSpan.FromMilliseconds(300));
      Assert.That(fired, Is.EqualTo(1));
    }
  }
}
