/*
 * Drives the internal function explorer over a snapshot of three methods in two assemblies. It
 * checks the assembly list and its reordering, filtering by a name mask and by a hexadecimal token
 * within one assembly, the text shown for a selected function, and the environment section's
 * entries.
 */
using System.Linq;
using JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Presenters.Interface.EnvironmentSectionExplorer;
using JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Presenters.Interface.FunctionInfoExplorer;
using JetBrains.dotCover.Workspace.Local;
using NUnit.Framework;

namespace JetBrains.dotCover.Interactive.Presentation.Tests
{
  [TestFixture]
  public class InternalToolkitTests : SnapshotPresentationFixture
  {
    [Test]
    public void FunctionExplorerFiltersTheSnapshotsFunctionsByAssemblyNameAndToken()
    {
      OpenForTest(
        new CoveredMember("Tests.dll", "My", "Calculator", "Add", new[] {true, false}),
        new CoveredMember("Tests.dll", "My", "Parser", "Parse", new[] {true}),
        new CoveredMember("App.dll", "", "Program", "Main", new[] {false}));
      var explorer = Presentation.GetComponent<IFunctionInfoExplorerPresenter>();
      explorer.ViewRequested();
      Assert.That(explorer.Assemblies.Select(a => a.PresentableName), Is.EqualTo(new[] {"All (2)", "(no assembly)", "Tests.dll", "App.dll"}));
      // The list starts with two fixed entries, then the assemblies in snapshot order; reordering
      // sorts the assemblies by name.
      explorer.ReorderAssembliesCommand.Execute(null);
      Assert.That(explorer.Assemblies.Select(a => a.PresentableName), Is.EqualTo(new[] {"All (2)", "(no assembly)", "App.dll", "Tests.dll"}));

      // All three methods pass this mask, hence 3 out of 3.
      explorer.NameFilter = "*a*";
      explorer.FilterCommand.Execute(null);
      Assert.That(explorer.Functions.Select(f => f.PresentableName), Is.EqualTo(new[] {"My.Calculator.Add", "My.Parser.Parse", "Program.Main"}));
      Assert.That(explorer.FilterMessage, Is.EqualTo("Displaying 3 out of 3 methods"));

      // Of one assembly, by a hexadecimal token.
      explorer.SelectedAssemblyIndex = 3;
      // After the reorder, index 3 is Tests.dll.
      explorer.TokenFilter = "0x2";
      explorer.FilterCommand.Execute(null);
      Assert.That(explorer.Functions.Select(f => f.PresentableName), Is.EqualTo(new[] {"My.Parser.Parse"}));
      explorer.SelectedFunctionIndex = 0;
      StringAssert.Contains("Token:\n0x00000002", explorer.SelectedFunctionInfo);
      // Parse has a single statement entry.
      StringAssert.Contains("Total statements (filtered):\n1 (0)", explorer.SelectedFunctionInfo);

      // A token that is no number leaves the list as it was.
      explorer.TokenFilter = "two";
      // The unparsable token keeps the previous result, Parse alone.
      explorer.FilterCommand.Execute(null);
      Assert.That(explorer.Functions, Has.Count.EqualTo(1));
      explorer.SelectedFunctionIndex = -1;
      Assert.That(explorer.SelectedFunctionInfo, Is.EqualTo("N/A"));

      Assert.That(Presentation.GetComponent<IEnvironmentSectionExplorerPresenter>().Entries.Select(e => e.Name), Does.Contain("Snapshot"));
    }
  }
}
