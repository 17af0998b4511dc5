/*
 * Checks that step-into filters stored through the C++ debugger's options page decide whether the
 * debugger extension steps out of a method. OpenSolutionAndOptionsPage builds a component catalog
 * for the test zone and a solution container holding the settings store and the fake IDE
 * debugger's objects. It makes the part's solution components, then creates the options page over
 * the same settings; StepIntoFilterContextActionsTests reuses it and At. Each test creates a
 * DkmProcess with named method addresses, lets the extensions handle its creation, and asks
 * GetStepIntoFlags at those addresses, expecting StepOut where an enabled filter matches and None
 * otherwise.
 */
using System.Linq;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.IDE.Debugger;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger;
using JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Extension;
using JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Options;
using JetBrains.MelbeTra.Feature.Services.DebuggerVs;
using JetBrains.MelbeTra.Feature.Services.Navigation;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.RegExp;
using JetBrains.Platform.VisualStudio.SinceVs11.Shell.Zones;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.Util;
using Microsoft.VisualStudio.Debugger;
using Microsoft.VisualStudio.Debugger.Evaluation;
using Microsoft.VisualStudio.Debugger.Stepping;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Tests
{
  /// <summary>Visual Studio with the C++ debugger, in the interactive UI.</summary>
  public interface ICppDebuggerIdeZone : ILanguageCppZone, IDebuggerZone, IVsDebuggerZone, ISinceVs11EnvZone, NavigationZone,
    IIntelCpuArchitectureHostZone, IUIInteractiveEnvZone, ILanguageRegExpZone
  {
  }

  [TestFixture]
  public class StepIntoFiltersTests
  {
    /// <summary>
    /// Keys under which each process records a method name; At wraps them as instruction addresses.
    /// </summary>
    private const ulong PushBack = 0x1000, Run = 0x2000;

    [Test]
    public void FilterAddedInOptionsMakesDebuggerStepOutUntilDisabled()
    {
      using var lifetime = new LifetimeDefinition();
      var page = OpenSolutionAndOptionsPage(lifetime.Lifetime);
      var storage = page.Options.OfType<CppDkmDebuggerOptionsViewModel>().Single().Storage;
      var index = storage.AddStepIntoFilter(new CppStepIntoFilter(true, "Standard library", "^std::.*$"));
      // The filter's name becomes one of the page's search keywords.
      Assert.That(page.GetKeywords().Keywords.Select(keyword => keyword.Text), Does.Contain("Standard library"));

      // The debugger steps into two methods of the process.
      var process = new DkmProcess(new DkmTransportConnection());
      process.MethodNames[PushBack] = "std::vector<int>::push_back";
      process.MethodNames[Run] = "app::run";
      var extension = new CppDkmIDEDebuggerExtension();
      extension.OnProcessCreate(process, new DkmWorkList(), new DkmEventDescriptor());

      Assert.That(extension.GetStepIntoFlags(At(process, PushBack)), Is.EqualTo(DkmLanguageStepIntoFlags.StepOut));
      // A step out records no method name; the step into app::run below sets the static
      // SteppedIntoMethodName.
      Assert.That(CppDkmIDEDebuggerExtension.SteppedIntoMethodName, Is.Null);
      Assert.That(extension.GetStepIntoFlags(At(process, Run)), Is.EqualTo(DkmLanguageStepIntoFlags.None));
      Assert.That(CppDkmIDEDebuggerExtension.SteppedIntoMethodName, Is.EqualTo("app::run"));

      // Unchecking the filter in the page's list lets the debugger step in again.
      new CppStepIntoFilterItemViewModel(storage, index, storage.GetStepIntoFilter(index)).IsEnabled = false;
      // Clearing IsEnabled on the list item's view model stores the disabled filter, so push_back
      // is stepped into again.
      Assert.That(extension.GetStepIntoFlags(At(process, PushBack)), Is.EqualTo(DkmLanguageStepIntoFlags.None));

      // Closing the solution leaves the debugger without filters.
      lifetime.Terminate();
      // After the lifetime ends, even storing an enabled matching filter again changes nothing,
      // because the extension no longer sees the storage.
      storage.SetStepIntoFilter(index, new CppStepIntoFilter(true, "Standard library", "^std::.*$"));
      Assert.That(extension.GetStepIntoFlags(At(process, PushBack)), Is.EqualTo(DkmLanguageStepIntoFlags.None));
    }

    [Test]
    public void WorkerProcessAsksIdeWhetherToStepOut()
    {
      using var lifetime = new LifetimeDefinition();
      var page = OpenSolutionAndOptionsPage(lifetime.Lifetime);
      // An enabled std:: filter is stored before either extension is created.
      page.Options.OfType<CppDkmDebuggerOptionsViewModel>().Single().Storage.AddStepIntoFilter(new CppStepIntoFilter(true, "Standard library", "^std::.*$"));

      // The worker process's extension sends its question up the connection, where the IDE's extension answers.
      var connection = new DkmTransportConnection();
      var process = new DkmProcess(connection);
      process.MethodNames[PushBack] = "std::vector<int>::push_back";
      process.MethodNames[Run] = "app::run";
      var remote = new CppDkmRemoteDebuggerExtension();
      var ide = new CppDkmIDEDebuggerExtension();
      // Both extensions handle the same process creation; the remote one asks its question over
      // the process's connection.
      remote.OnProcessCreate(process, new DkmWorkList(), new DkmEventDescriptor());
      ide.OnProcessCreate(process, new DkmWorkList(), new DkmEventDescriptor());

      // No one above to answer: the step goes in.
      Assert.That(remote.GetStepIntoFlags(At(process, PushBack)), Is.EqualTo(DkmLanguageStepIntoFlags.None));

      // Once the IDE extension sits on the connection, the remote extension's question gets the
      // filter's answer.
      connection.Components.Add(ide);
      Assert.That(remote.GetStepIntoFlags(At(process, PushBack)), Is.EqualTo(DkmLanguageStepIntoFlags.StepOut));
      Assert.That(remote.GetStepIntoFlags(At(process, Run)), Is.EqualTo(DkmLanguageStepIntoFlags.None));
      Assert.That(CppDkmIDEDebuggerExtension.SteppedIntoMethodName, Is.EqualTo("app::run"));

      // A second process's event reaches both extensions last; the question is still answered in the process that asks it.
      var other = new DkmProcess(connection);
      remote.OnProcessCreate(other, new DkmWorkList(), new DkmEventDescriptor());
      ide.OnProcessCreate(other, new DkmWorkList(), new DkmEventDescriptor());
      // The question about the first process still gets StepOut after a second process was created
      // on the same connection, so the answer follows the process that asks.
      Assert.That(remote.GetStepIntoFlags(At(process, PushBack)), Is.EqualTo(DkmLanguageStepIntoFlags.StepOut));
    }

    /// <summary>Opens a solution with its components over the IDE's settings, and the options dialog's page of the C++
    /// debugger over the same settings, as the dialog makes its pages.</summary>
    internal static CustomSimpleOptionsPage OpenSolutionAndOptionsPage(Lifetime lifetime) =>
      OpenSolutionAndOptionsPage(lifetime, new VisualStudioDebugger(), out _);

    internal static CustomSimpleOptionsPage OpenSolutionAndOptionsPage(Lifetime lifetime, VisualStudioDebugger visualStudio, out ISolution opened)
    {
      // The catalog takes the parts of ICppDebuggerIdeZone from the assemblies in the test
      // directory.
      var catalog = ComponentCatalog.Create(FileSystemPath.Parse(TestContext.CurrentContext.TestDirectory), null, typeof(ICppDebuggerIdeZone));
      var settings = new SettingsStore();
      var solution = new SolutionElement(FileSystemPath.Parse("/tmp/app.sln"), null, null, null, null);
      // Only types marked as solution components are taken from the catalog; the registrations
      // below supply the instances they take.
      var solutionContainer = new ComponentContainer(lifetime, "Solution").RegisterCatalog<SolutionComponentAttribute>(new ShellPartCatalogSet(catalog));
      solutionContainer.Register(solution);
      solutionContainer.Register(settings);
      solutionContainer.Register(visualStudio.Dte);
      solutionContainer.Register(visualStudio.Settings);
      solutionContainer.Register(new JetBrains.DocumentManagers.DocumentManager(new JetBrains.Application.changes.ChangeManager()));
      SolutionModelEx.AttachComponentContainer(solution, solutionContainer);
      // The part's own solution components are made, with what they take (the platform's are made as they are asked for).
      foreach (var type in catalog.PartTypes.Where(type => type.Assembly == typeof(CppStepIntoFilter).Assembly && type.IsDefined(typeof(SolutionComponentAttribute), false)))
        typeof(ComponentContainer).GetMethod(nameof(ComponentContainer.GetComponents)).MakeGenericMethod(type).Invoke(solutionContainer, null);
      // Before this point the part's solution components are made by calling GetComponents<T>
      // through reflection, since each T is known only as a Type.
      opened = solution;

      // Exactly one options page type deriving from CustomSimpleOptionsPage must be in the
      // catalog, or Single throws.
      var pageType = catalog.PartTypes.Single(type => type.IsDefined(typeof(OptionsPageAttribute), false) && typeof(CustomSimpleOptionsPage).IsAssignableFrom(type));
      // The page gets the lifetime and a settings context over the same store the solution uses,
      // so filters added through the page reach the solution's components.
      return (CustomSimpleOptionsPage) System.Activator.CreateInstance(pageType, lifetime, new OptionsSettingsSmartContext(settings));
    }

    /// <summary>
    /// Wraps a raw address of the process as a C++ instruction address, the form GetStepIntoFlags
    /// takes.
    /// </summary>
    internal static DkmLanguageInstructionAddress At(DkmProcess process, ulong address) =>
      DkmLanguageInstructionAddress.Create(DkmLanguage.Create("C++", default), process.CreateNativeInstructionAddress(address));
  }
}
