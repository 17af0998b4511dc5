/*
 * Tests the two C++ step-into filter context actions at a debugger stop. SetUp builds a solution
 * and the options page's filter storage, makes a process that knows one method,
 * app::Widget<int>::draw, and lets the IDE debugger extension handle its creation. It then writes
 * a temporary C++ file, opens a text control over it and reports a stop at the line of the call.
 * ActionAtLine places the caret, finds the part's context-action data builder by reflection and
 * constructs the requested action over its data. Each test checks availability and bulb texts,
 * executes an action, and verifies the stored filter and the extension's step-into answer.
 */
using System;
using System.IO;
using System.Linq;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.DocumentManagers;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.ContextActions;
using JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Extension;
using JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Options;
using JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Services;
using JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Settings;
using JetBrains.MelbeTra.Psi.Cpp.Tree;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.TextControl;
using JetBrains.TextControl.TextControlsManagement;
using JetBrains.TextControl.WinFormsImpl;
using JetBrains.Util;
using Microsoft.VisualStudio.Debugger;
using Microsoft.VisualStudio.Debugger.Stepping;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Tests
{
  /// <summary>
  /// The debugger stops in a C++ file after stepping into a method; the context actions are made as the engine makes them,
  /// over the data that the part's builder builds for the text control of that file.
  /// </summary>
  [TestFixture]
  public class StepIntoFilterContextActionsTests
  {
    /// <summary>
    /// Key under which the process records the method name; the same key is passed to At when the
    /// extension is asked.
    /// </summary>
    private const ulong Method = 0x3000;
    private const string Text = "int main()\n{\n  app::Widget<int>::draw();\n}\n";

    private LifetimeDefinition myLifetime;
    private ISolution mySolution;
    private ICppDkmDebuggerSettingsStorage myStorage;
    private DkmProcess myProcess;
    private CppDkmIDEDebuggerExtension myExtension;
    private ITextControl myTextControl;
    private string myFile;

    [SetUp]
    public void StopInMain()
    {
      myLifetime = new LifetimeDefinition();
      var visualStudio = new VisualStudioDebugger();
      var page = StepIntoFiltersTests.OpenSolutionAndOptionsPage(myLifetime.Lifetime, visualStudio, out mySolution);
      myStorage = page.Options.OfType<CppDkmDebuggerOptionsViewModel>().Single().Storage;

      myProcess = new DkmProcess(new DkmTransportConnection());
      myProcess.MethodNames[Method] = "app::Widget<int>::draw";
      myExtension = new CppDkmIDEDebuggerExtension();
      myExtension.OnProcessCreate(myProcess, new DkmWorkList(), new DkmEventDescriptor());
      // With no filter stored yet, the extension lets the step go in; the tests later expect
      // StepOut in contrast to this.
      Assert.That(StepInto(), Is.EqualTo(DkmLanguageStepIntoFlags.None));

      // A unique temporary name keeps repeated runs from sharing the file; TearDown deletes it.
      myFile = Path.Combine(Path.GetTempPath(), "main-" + Guid.NewGuid().ToString("N") + ".cpp");
      File.WriteAllText(myFile, Text);
      var document = mySolution.GetComponent<DocumentManager>().GetOrCreateDocument(new ProjectFileImpl(FileSystemPath.Parse(myFile)));
      myTextControl = new TextControlImpl(new RunningTextControls(), null, document);
      visualStudio.StopAt("/build/src/" + Path.GetFileName(myFile), 3);
    }

    [TearDown]
    public void EndDebugging()
    {
      // Ending the lifetime tears down the solution container and options page built in SetUp
      // before the file is removed.
      myLifetime.Terminate();
      File.Delete(myFile);
    }

    private DkmLanguageStepIntoFlags StepInto() => myExtension.GetStepIntoFlags(StepIntoFiltersTests.At(myProcess, Method));

    private T ActionAtLine<T>(int line)
    {
      myTextControl.Caret.MoveTo(Text.Split('\n').Take(line).Sum(l => l.Length + 1) + 2, CaretVisualPlacement.DontScrollIfVisible);
      // Exactly one type in the part may carry the builder attribute, or Single throws.
      var builderType = LoadableTypes().Single(type => type.IsDefined(typeof(ContextActionDataBuilderAttribute), false));
      // Passing true lets Activator call a non-public constructor.
      var builder = (ContextActionDataBuilderBase<JetBrains.MelbeTra.Psi.Cpp.Language.CppLanguage, CppFile>) Activator.CreateInstance(builderType, true);
      // The PSI file is made straight from Text, the same content that was written to the
      // document's file.
      var provider = builder.BuildFromPsi(mySolution, myTextControl, new CppFile(Text));
      // Each action type is constructed with the data provider as its only argument.
      return (T) Activator.CreateInstance(typeof(T), provider);
    }

    /// <summary>The part's types that this runtime loads (not those of WPF's views, under Mono).</summary>
    private static Type[] LoadableTypes()
    {
      try
      {
        return typeof(CppStepIntoFilter).Assembly.GetTypes();
      }
      catch (System.Reflection.ReflectionTypeLoadException exception)
      {
        // When some types fail to load, the exception still carries the loaded ones, with nulls in
        // place of those that failed; the nulls are dropped.
        return exception.Types.Where(type => type != null).ToArray();
      }
    }

    [Test]
    public void AddingAFilterForTheMethodSteppedIntoMakesTheDebuggerStepOutOfIt()
    {
      Assert.That(ActionAtLine<CppAddStepIntoFilterContextAction>(0).IsAvailable(null), Is.False, "away from the line where the program stopped");
      var action = ActionAtLine<CppAddStepIntoFilterContextAction>(2);
      Assert.That(action.IsAvailable(null), Is.True);

      var items = action.CreateBulbItems().ToList();
      Assert.That(items.Select(item => item.BulbAction.Text), Is.EqualTo(new[]
      {
        "Add step filter for function 'app::Widget<…>::draw'",
        "Add step filter for function 'app::Widget<int>::draw'",
        "Add step filter for scope 'app::Widget<…>'",
        "Add step filter for scope 'app'"
      }));
      // The first item generalizes the template argument, so the stored pattern replaces <int>
      // with <.*> and is anchored at both ends.
      items[0].BulbAction.Execute(mySolution, myTextControl);

      Assert.That(myStorage.GetStepIntoFilters().Single().Value.Pattern, Is.EqualTo("^app::Widget<.*>::draw$"));
      // The new filter matches app::Widget<int>::draw, so the extension now asks to step out.
      Assert.That(StepInto(), Is.EqualTo(DkmLanguageStepIntoFlags.StepOut));
      // A method that a filter already covers offers no add action.
      Assert.That(ActionAtLine<CppAddStepIntoFilterContextAction>(2).IsAvailable(null), Is.False, "the method is filtered now");
    }

    [Test]
    public void EnablingTheDisabledFilterThatMatchesMakesTheDebuggerStepOut()
    {
      Assert.That(ActionAtLine<CppEnableStepIntoFilterContextAction>(2).IsAvailable(null), Is.False, "no filter matches");
      // Both filters are stored disabled; only the first matches the method, so only one bulb item
      // appears below.
      var index = myStorage.AddStepIntoFilter(new CppStepIntoFilter(false, "Application", "^app::.*$"));
      myStorage.AddStepIntoFilter(new CppStepIntoFilter(false, "Other", "^other::.*$"));
      var action = ActionAtLine<CppEnableStepIntoFilterContextAction>(2);
      Assert.That(action.IsAvailable(null), Is.True);

      var item = action.CreateBulbItems().Single();
      Assert.That(item.BulbAction.Text, Is.EqualTo("Enable step filter \"Application\""));
      item.BulbAction.Execute(mySolution, myTextControl);

      // index is the position AddStepIntoFilter returned, used here to read back the same filter.
      Assert.That(myStorage.GetStepIntoFilter(index).IsEnabled, Is.True);
      Assert.That(StepInto(), Is.EqualTo(DkmLanguageStepIntoFlags.StepOut));
    }
  }
}
