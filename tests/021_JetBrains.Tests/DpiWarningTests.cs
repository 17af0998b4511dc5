using System;
using System.Linq;
using JetBrains.Application.Environment;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs16.Shell.Dpi;
using JetBrains.VsIntegration.Util;
using Microsoft.VisualStudio.Shell.Interop;
using Moq;
using NUnit.Framework;

namespace JetBrains.Platform.VisualStudio.SinceVs16.Tests
{
  [TestFixture]
  public class DpiWarningTests
  {
    /// <summary>The shell makes the DPI warning once a solution is open: it reads Visual Studio's per-monitor DPI option
    /// from its user settings store, and with the option off (or where Windows has no per-monitor DPI) warns of nothing
    /// and asks for no restart.</summary>
    [Test]
    public void NoWarningWhileVisualStudiosPerMonitorOptionIsOff()
    {
      using var lifetime = new LifetimeDefinition();
      var store = new Mock<IVsSettingsStore>();
      int off = 0;
      store.Setup(s => s.GetIntOrDefault("General", "IsPerMonitorAware", 42, out off)).Returns(0);
      var manager = new Mock<IVsSettingsManager>();
      var readOnly = store.Object;
      manager.Setup(m => m.GetReadOnlySettingsStore(2, out readOnly)).Returns(0);
      var services = new Mock<IServiceProvider>();
      services.Setup(s => s.GetService(typeof(SVsSettingsManager))).Returns(manager.Object);
      var shutdown = new ApplicationShutdownRequests();

      new VisualStudio2019(lifetime.Lifetime, new RawVsServiceProvider(services.Object), shutdown).Shell.GetComponents<WarnAboutDpiIssue>().Single();

      store.Verify(s => s.GetIntOrDefault("General", "IsPerMonitorAware", 42, out off));
      Assert.That(shutdown.Requested.WaitOne(0), Is.False);
    }
  }
}
