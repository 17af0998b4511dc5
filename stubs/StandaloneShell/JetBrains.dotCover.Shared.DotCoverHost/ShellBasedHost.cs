// Stand-in for the coverage tool's host of a standalone program over the standalone shell (a host, not rebuilt): it
// creates, in the shell's component container, the components of the program's environment zone from the product's
// assemblies beside it, with the command line, the host's description, the shell's locks and settings, the web proxy's
// settings reader, the shutdown requests and the host itself put in; its message loop then runs what is queued to the main thread until a component requests
// the shutdown. The shell's licence check comes first: no licence is held here, and where the product's licence
// policy ends the shell on that, the loop does not run.
using System;
using System.IO;
using System.Linq;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Communication;
using JetBrains.Application.Components;
using JetBrains.Application.Env;
using JetBrains.Application.Environment;
using JetBrains.Application.Hosting;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.License.License2;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.dotCover.Shared.DotCoverHost
{
  public class ShellBasedHost : IApplicationHost
  {
    private readonly LifetimeDefinition myLifetime = new LifetimeDefinition();
    private readonly ApplicationShutdownRequests myShutdownRequests = new ApplicationShutdownRequests();
    private readonly ShellLocks myLocks = new ShellLocks();

    public ShellBasedHost(Type environmentZone, IHostCommandLine commandLine, IJetHostMixin[] mixins)
    {
      var folder = FileSystemPath.Parse(Path.GetDirectoryName(typeof(ShellBasedHost).Assembly.Location));
      var catalog = ComponentCatalog.Create(folder, environmentZone.Assembly, environmentZone);
      Shell = new ComponentContainer(myLifetime.Lifetime, catalog)
        .Register(commandLine).Register(myShutdownRequests).Register(new HostInfo("dotCover", "dotCover", 1, false))
        .Register(myLocks).Register(new SettingsStore()).Register(new WebProxySettingsReader()).Register(this);
      foreach (var mixin in mixins)
        Shell.Register(mixin);
      Shell.ComposeAll();
    }

    /// <summary>The shell's components.</summary>
    public ComponentContainer Shell { get; }

    /// <summary>Runs the shell until its shutdown is requested, then ends its components; returns at once, ending them,
    /// when the licence check ends the shell.</summary>
    public void RunMessageLoop()
    {
      try
      {
        var licence = new LicenseViewModel();
        if (Shell.GetComponents<ILicenseCheckPolicy>().Any(policy => policy.DoShutdownShell(licence)))
          return;
        myLocks.Dispatcher.RunUntil(myShutdownRequests.Requested);
      }
      finally
      {
        myLifetime.Terminate();
      }
    }
  }
}
