using System.Linq;
using JetBrains.Application.UI.Components;
using JetBrains.dotCover.Interactive.Presentation.Infrastructure.FirstRunAssistance;
using JetBrains.Lifetimes;
using Moq;
using NUnit.Framework;

namespace JetBrains.dotCover.Vs.Presentation.Tests
{
  [TestFixture]
  public class FirstRunAssistanceTests
  {
    [Test]
    public void AssistanceAsksItsProvidersForContentOnceOnTheFirstContextSwitchWhileOneRequiresTheUsersAction()
    {
      using var ide = new VsCoverageIde("");
      var monitor = new UserActivityMonitor(ide.Lifetime, null, null, null);
      // A provider that needs the user's action but has nothing to show here, so no window opens (WPF's can't under Mono).
      var provider = new Mock<IFirstRunAssistanceContentProvider>();
      provider.Setup(p => p.RequiresUserAction).Returns(true);
      ide.Shell.Register(monitor).Register(Mock.Of<IUIApplication>()).Register(provider.Object);
      Assert.That(ide.Shell.GetComponents<FirstRunAssistanceLauncherBase>().Count(), Is.EqualTo(1));

      monitor.UserContextSwitch.Fire(true);
      monitor.UserContextSwitch.Fire(true);
      provider.Verify(p => p.CreateContent(It.IsAny<Lifetime>()), Times.Once);
    }

    [Test]
    public void AssistanceIsNotOfferedWhenNoProviderRequiresTheUsersAction()
    {
      using var ide = new VsCoverageIde("");
      var monitor = new UserActivityMonitor(ide.Lifetime, null, null, null);
      var provider = new Mock<IFirstRunAssistanceContentProvider>();
      ide.Shell.Register(monitor).Register(Mock.Of<IUIApplication>()).Register(provider.Object);
      ide.Shell.GetComponents<FirstRunAssistanceLauncherBase>();

      monitor.UserContextSwitch.Fire(true);
      provider.Verify(p => p.CreateContent(It.IsAny<Lifetime>()), Times.Never);
    }
  }
}
