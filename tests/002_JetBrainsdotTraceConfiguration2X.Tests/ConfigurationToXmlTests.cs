/*
 * Tests a profiling configuration held as XML. It is opened in a document window, edited and saved
 * back. A file without the expected root opens nothing, and the new-config action opens an empty
 * window. One test also checks that the console profiler, run with the saved XML, profiles the
 * same processes as its own start command. SetUp gives each test a freshly composed component
 * shell and its own temporary folder. TearDown terminates the shell's lifetime and then deletes
 * the folder.
 */
using System;
using System.IO;
using System.Linq;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Common.UI.Shell.Standalone.TabWell;
using JetBrains.dotTrace.Configuration2Xml.BuildScript;
using JetBrains.dotTrace.Configuration2Xml.Product.Actions;
using JetBrains.dotTrace.Configuration2Xml.Product.Components;
using JetBrains.dotTrace.Configuration2Xml.Product.ViewModel;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Editor.Windows.WPF.Core;
using JetBrains.Profiler.Windows.Argument;
using JetBrains.Profiler.Windows.Info;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.dotTrace.Configuration2Xml.Tests
{
  [TestFixture]
  public class ConfigurationToXmlTests
  {
    /// <summary>
    /// The shell container and the data rule of the new-config test are both created on this
    /// lifetime, so terminating it in TearDown ends them together.
    /// </summary>
    private LifetimeDefinition myLifetime;
    private ComponentContainer myShell;
    private string myFolder;

    /// <summary>The tool's shell: the components of the assemblies beside the tests in its environment zone.</summary>
    [SetUp]
    public void StartShell()
    {
      myLifetime = new LifetimeDefinition();
      // The catalog is built from the assemblies in the test output directory and narrowed by the
      // zone interface passed as the last argument.
      var catalog = ComponentCatalog.Create(FileSystemPath.Parse(TestContext.CurrentContext.TestDirectory), null, typeof(IConfiguration2XmlEnvironmentZone));
      myShell = new ComponentContainer(myLifetime.Lifetime, catalog);
      // These two are registered by hand before ComposeAll, so composition can hand them to the
      // components that need them.
      myShell.Register(new HostInfo("Configuration2Xml", "Configuration2Xml", 1, false));
      myShell.Register(new JetBrains.Application.Threading.ShellLocks());
      myShell.ComposeAll();
      // A GUID in "N" format (32 hex digits, no dashes) gives each test its own folder, so tests
      // never see each other's files.
      myFolder = Path.Combine(Path.GetTempPath(), "c2x-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(myFolder);
    }

    [TearDown]
    public void StopShell()
    {
      myLifetime.Terminate();
      // The recursive delete also removes the saved XML files and the snapshot subfolders made by
      // Profile.
      if (myFolder != null)
        Directory.Delete(myFolder, true);
    }

    /// <summary>
    /// Single() fails the test if the shell composes zero components of the type, or more than one,
    /// instead of picking one silently.
    /// </summary>
    private T Get<T>() => myShell.GetComponents<T>().Single();

    [Test]
    public void OpenedConfigurationIsEditedAndSavedBackToItsXml()
    {
      var file = FileSystemPath.Parse(Path.Combine(myFolder, "app.xml"));
      // The file is written by the same serializer the editor reads with, so the test starts from
      // XML in the tool's own format.
      Get<ConfigurationSerializer>().SaveConfiguration(file, new ProfileConfiguration
      {
        Argument = new StandaloneArgument {FileName = "/opt/app/app.exe", Arguments = "--fast"},
        Info = new PerformanceInfo {MeasureType = MeasureType.Tracing}
      });

      // What the open action does with the file chosen.
      Get<ConfigurationManager>().EditConfig(file);

      // EditConfig is expected to open exactly one window, titled with the file name and with the
      // full path as tool tip.
      var window = Get<DocumentWindowManager>().Windows.Single();
      Assert.That(window.Title, Is.EqualTo("app.xml"));
      Assert.That(window.ToolTip, Is.EqualTo(file.FullPath));
      // The casts fail the test if the window holds a wrapper other than the one for an existing
      // file, or a view model other than the configurator.
      var configurator = (ConfiguratorViewModel) ((EditConfigurationWrapperViewModel) window.Content).ViewModel;
      Assert.That(((StandaloneArgument) configurator.Configuration.Argument).Arguments, Is.EqualTo("--fast"));

      // The user changes the measurement and accepts: the file is written again, read back alike.
      configurator.Configuration.Info = new TimelineInfo {EnableTpl = true};
      // Accept must report success and write the edited configuration back to the same file.
      Assert.That(configurator.Accept(), Is.True);

      // Reading afresh from disk, rather than reusing the object in memory, is what shows the
      // change reached the XML.
      var saved = Get<ConfigurationSerializer>().ReadConfigurationFromXml(file);
      Assert.That(saved, Is.EqualTo(configurator.Configuration));
      Assert.That(((TimelineInfo) saved.Info).EnableTpl, Is.True);
      Assert.That(window.Title, Is.EqualTo("app.xml"));
    }

    /// <summary>The console profiler's Main, in this process, with its output captured.</summary>
    private static string[] Profile(string folder, params string[] args)
    {
      Directory.CreateDirectory(folder);
      var stdout = Console.Out;
      var output = new StringWriter();
      Console.SetOut(output);
      try
      {
        // The captured output is passed as a message delegate, so it is read only when the exit
        // code is not 0 and then shows in the failure message.
        Assert.That(JetBrains.dotTrace.ConsoleProfiler.Descriptors.Program.Main(args), Is.EqualTo(0), output.ToString);
      }
      finally
      {
        // Restoring the writer in finally keeps later tests from writing into this StringWriter,
        // even when Main throws or the assertion fails.
        Console.SetOut(stdout);
      }
      // Names are sorted ordinally so the result does not depend on directory listing order or
      // culture rules; "s-2.dtp" sorts before "s.dtp" because '-' (0x2D) is below '.' (0x2E).
      return Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(x => x, StringComparer.Ordinal).ToArray();
    }

    [Test]
    public void SavedChildProcessMaskProfilesTheSameProcessesAsTheConsoleProfilersStart()
    {
      // The script starts a backgrounded timeout process, sleeps itself and waits. Only the
      // timeout process matches the name filter below.
      var app = Path.Combine(myFolder, "app.sh");
      File.WriteAllText(app, "#!/bin/sh\ntimeout 5 sleep 0.5 &\nsleep 0.5\nwait\n");
      // The script is made executable so it can be started directly as the profiled program.
      System.Diagnostics.Process.Start("chmod", "+x " + app).WaitForExit();
      var file = FileSystemPath.Parse(Path.Combine(myFolder, "masked.xml"));
      var filter = new ProcessFilterArgument {ProcessNameFilter = "timeout", Type = FilterType.Include};
      Get<ConfigurationSerializer>().SaveConfiguration(file, new ProfileConfiguration
      {
        Argument = new StandaloneArgument {FileName = app, Scope = new ScopeArgument {ProcessFilters = new[] {filter}}, ProfileChildProcesses = true},
        Info = new PerformanceInfo()
      });

      // The filter is checked after the XML round trip before the behaviour of the two runs is
      // compared.
      var read = (StandaloneArgument) Get<ConfigurationSerializer>().ReadConfigurationFromXml(file).Argument;
      Assert.That(read.Scope.ProcessFilters.Single().ProcessNameFilter, Is.EqualTo("timeout"));

      // The new-style start command with --profile-child=timeout is the reference run. Each run
      // writes into its own folder so the two file lists can be compared.
      var started = Profile(Path.Combine(myFolder, "started"), "start", "--no-updates", "--framework=NetCore", "--profile-child=timeout",
        "--save-to=" + Path.Combine(myFolder, "started", "s.dtp"), app);
      // This is the old-style call: the XML file, then the snapshot path, then a slash key, so the
      // child mask comes only from the saved configuration.
      var fromXml = Profile(Path.Combine(myFolder, "xml"), file.FullPath, Path.Combine(myFolder, "xml", "s.dtp"), "/no-updates");

      // One snapshot is for the script and one for the matching timeout child, numbered -2. The
      // sleep processes add none.
      Assert.That(started, Is.EqualTo(new[] {"s-2.dtp", "s.dtp"}));
      Assert.That(fromXml, Is.EqualTo(started));
    }

    [Test]
    public void FileWithoutRootOpensNothing()
    {
      var file = FileSystemPath.Parse(Path.Combine(myFolder, "other.xml"));
      // The file is well-formed XML, but its root element is not the one the serializer reads.
      File.WriteAllText(file.FullPath, "<configuration/>");

      Assert.That(Get<ConfigurationSerializer>().ReadConfigurationFromXml(file), Is.Null);
      // A null read means EditConfig opens no window at all, rather than an empty one.
      Get<ConfigurationManager>().EditConfig(file);
      Assert.That(Get<DocumentWindowManager>().Windows, Is.Empty);
    }

    [Test]
    public void NewConfigActionOpensNewConfigurationWindow()
    {
      var contexts = new DataContexts();
      // The action finds the shell through the data context: the rule named "shell" answers the
      // component-container key with this test's container for as long as the test's lifetime
      // lasts.
      contexts.RegisterDataRule(myLifetime.Lifetime, "shell", DataContextComponentsEx.ComponentContainer, _ => myShell);
      var action = new CreateNewConfigAction();

      // Update must report the action available before Execute is called; the remaining parameters
      // are passed as null.
      Assert.That(action.Update(contexts.Empty, null, null), Is.True);
      action.Execute(contexts.Empty, null);

      var window = Get<DocumentWindowManager>().Windows.Single();
      // A new configuration has no file, so its window is titled "New" and has no tool tip.
      Assert.That(window.Title, Is.EqualTo("New"));
      Assert.That(window.ToolTip, Is.Null);
      Assert.That(((NewConfigurationWrapperViewModel) window.Content).ViewModel, Is.InstanceOf<ConfiguratorViewModel>());
    }
  }
}
