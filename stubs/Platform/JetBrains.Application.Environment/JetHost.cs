// Stand-in for the platform's application host: it gathers how the program starts (command line, product folder,
// environment zone, objects to put in), then creates the components of the active zones in a container, calls the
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
  public sealed class JetHost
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
