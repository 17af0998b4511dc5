// Stand-in for the platform's application host: it gathers how the program starts (command line, product folder,
// environment zone, objects to put in), then creates the components of the active zones in a container (with the shell's locks), calls the
// main methods and hands back a verdict that tells whether errors were logged meanwhile. A program without main methods
// runs until a component requests the shutdown, its main thread meanwhile running what is queued to its dispatcher.
using System;
using System.Collections.Generic;
using System.Reflection;
using JetBrains.Application.BuildScript;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Components;
using JetBrains.Application.Environment.HostParameters;
using JetBrains.Application.Hosting;
using JetBrains.Common.Util.Shell.ConsoleHelpers;
using JetBrains.Lifetimes;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Application.Environment
{
  public sealed class JetHost : JetHostItems.Full
  {
    private string[] myArguments = new string[0];
    private Lazy<ProductBinariesDirArtifact> myBinaries;
    private Assembly myExtraAssembly;
    private HostInfo myHostInfo;
    private Type myEnvironmentZone;
    private readonly List<object> myObjects = new List<object>();

    private JetHost()
    {
    }

    public static JetHost New => new JetHost();

    private readonly List<object> myMixins = new List<object>();

    /// <summary>What describes the host: its binaries, extra assembly, description, environment zone and mixins (those
    /// that replace a kind of mixin stand in its place).</summary>
    public override IList<object> Items
    {
      get
      {
        var items = new List<object>();
        if (myBinaries != null)
          items.Add(myBinaries);
        if (myExtraAssembly != null)
          items.Add(myExtraAssembly);
        if (myHostInfo != null)
          items.Add(myHostInfo);
        if (myEnvironmentZone != null)
          items.Add(new JetHostItems.EnvironmentZoneItem(myEnvironmentZone));
        items.AddRange(myObjects);
        items.AddRange(myMixins);
        return items;
      }
    }

    /// <summary>Adds a mixin of the host.</summary>
    public override JetHostItems.Full CustomAdd(object mixin)
    {
      myMixins.Add(mixin);
      return this;
    }

    /// <summary>Puts the mixin in place of those of the kind (the host's default one of it, when none was added).</summary>
    public override JetHostItems.Full CustomReplace<TMixin>(object mixin)
    {
      myMixins.RemoveAll(item => item is TMixin);
      myMixins.Add(new JetHostItems.Replacement(typeof(TMixin), mixin));
      return this;
    }

    public JetHost OnConsoleEngine(string[] arguments)
    {
      myArguments = arguments;
      return this;
    }

    /// <summary>The product's assemblies lie in the binaries folder; the extra assembly, when given, is taken too.</summary>
    public JetHost OnPackagesInFlatFolder(Lazy<ProductBinariesDirArtifact> binaries, Assembly extraAssembly)
    {
      myBinaries = binaries;
      myExtraAssembly = extraAssembly;
      return this;
    }

    public JetHost Hosted(HostInfo hostInfo)
    {
      myHostInfo = hostInfo;
      return this;
    }

    public JetHost InEnvironmentZone<TZone>()
    {
      myEnvironmentZone = typeof(TZone);
      return this;
    }

    public JetHost CustomAdd(InsertObjectToComponentContianerMixIn mixIn)
    {
      myObjects.Add(mixIn.Instance);
      return this;
    }

    /// <summary>Runs the product until its main methods return, or without them until the shutdown is requested; what
    /// fails to start is thrown.</summary>
    public HostRunVerdict CreateAndRun()
    {
      var verdict = new HostRunVerdict();
      var shutdown = new ApplicationShutdownRequests();
      var definition = new LifetimeDefinition();
      try
      {
        LogManager.Instance.AddOmnipresentLogger(definition.Lifetime, verdict, LoggingLevel.ERROR);
        var catalog = ComponentCatalog.Create(myBinaries.Value.Directory, myExtraAssembly, myEnvironmentZone);
        var container = new ComponentContainer(definition.Lifetime, catalog);
        container.Register(new HostCommandLine(FileSystemUtil.GetCurrentDirectory(), myArguments, System.Environment.CommandLine));
        container.Register(myHostInfo);
        container.Register(shutdown);
        // The shell's locks, unless a component of the catalog is them.
        if (!System.Linq.Enumerable.Any(catalog.ComponentTypes, typeof(JetBrains.Application.Threading.IShellLocks).IsAssignableFrom))
          container.Register(new JetBrains.Application.Threading.ShellLocks());
        foreach (var instance in myObjects)
          container.Register(instance);
        container.ComposeAll();
        container.RunMains();
        if (catalog.MainMethods.Count == 0)
        {
          if (JetDispatcher.Current is { } dispatcher)
            dispatcher.RunUntil(shutdown.Requested);
          else
            shutdown.Requested.WaitOne();
        }
      }
      finally
      {
        definition.Terminate();
      }
      return verdict;
    }
  }
}
