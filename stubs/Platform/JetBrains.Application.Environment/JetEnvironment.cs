// Stand-in for the platform's environment of a host, made without running a main loop: the host's mixins that
// initialize it run (by their level), then the environment's container takes the environment components of the catalog
// (the packages' assemblies and the extra one, in the environment zone), the host's description, its running products,
// the application's host, the shell locks and synchronization points, and what the mixins put in (the process's command line unless another
// mixin stands in its place); then the shell's container, chained to it, takes the shell components (and the dispatch of
// the settings' changes) and is composed,
// the shell started over it and told to the running products. All ends with the lifetime.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JetBrains.Application.BuildScript;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Components;
using JetBrains.Application.Environment.Components;
using JetBrains.Application.Environment.HostParameters;
using JetBrains.Application.SynchronizationPoint;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Environment
{
  public sealed class JetEnvironment
  {
    private JetEnvironment(ComponentContainer container)
    {
      Container = container;
    }

    public ComponentContainer Container { get; }

    /// <summary>The manager of Windows' message hooks (there are none to set here).</summary>
    private sealed class WindowsHookManager : JetBrains.Application.Interop.NativeHook.IWindowsHookManager
    {
    }

    /// <summary>The host of the application as its components take it.</summary>
    private sealed class ApplicationHost : IApplicationHost
    {
    }

    public static JetEnvironment CreateDontRun(Lifetime lifetime, JetHostParameters parameters)
    {
      var items = parameters.Items;
      var mixins = items.Select(item => item is JetHostItems.Replacement replacement ? replacement.Mixin : item).ToList();
      if (!items.OfType<JetHostItems.Replacement>().Any(replacement => replacement.Kind == typeof(DefaultHostCommandLineFromProcessRuntimeHostMixin)))
        mixins.Add(new DefaultHostCommandLineFromProcessRuntimeHostMixin());
      foreach (var mixin in mixins.OfType<IInitAppHostMixin>().OrderBy(mixin => mixin.Priority).ToList())
        mixin.InitHost(lifetime);

      var binaries = items.OfType<Lazy<ProductBinariesDirArtifact>>().Single().Value;
      var zone = items.OfType<JetHostItems.EnvironmentZoneItem>().Single().Zone;
      var catalog = ComponentCatalog.Create(binaries.Directory, items.OfType<Assembly>().FirstOrDefault(), zone);
      var hostInfo = items.OfType<HostInfo>().FirstOrDefault();
      var runningProducts = new RunningProducts();
      var locks = new ShellLocks();

      var environment = new ComponentContainer(lifetime, "Environment").RegisterCatalog<EnvironmentComponentAttribute>(new JetBrains.Application.Catalogs.ShellPartCatalogSet(catalog));
      environment.Register(runningProducts).Register(locks).Register(new SynchronizationPoints()).Register(new ApplicationHost());
      if (hostInfo != null)
        environment.Register(hostInfo);
      foreach (var mixin in mixins.OfType<IHaveEnvironmentComponentsHostMixin>())
        mixin.Fill(environment, new EnvironmentPartCatalogSet(catalog));
      environment.ComposeAll();

      var shell = new ComponentContainer(lifetime, catalog).ChainTo(environment);
      shell.Register(new JetBrains.Application.Settings.Implementation.SettingsChangeDispatch(
        new JetBrains.Util.Threading.SynchronizedLifetime(lifetime), null, locks));
      shell.Register(new JetBrains.Application.Settings.Logging.SettingsLogging(lifetime, JetBrains.Util.Logging.Logger.GetLogger(typeof(JetEnvironment)), locks, null));
      shell.Register(new JetBrains.Application.Settings.SettingsStore()).Register(new JetBrains.Application.DataContext.DataContexts())
        .Register(new JetBrains.Application.Communication.WebProxySettingsReader()).Register(new WindowsHookManager());
      JetBrains.MelbeTra.Resources.Shell.Shell.Start(shell);
      shell.ComposeAll();
      runningProducts.ShellContainerComposed.Value = shell;
      return new JetEnvironment(environment);
    }
  }
}
