/*
 * Builds a solution's component container the way the IDE does, over the started test shell, and
 * takes the test editor manager through one file's whole life. The file is opened, opened again,
 * closed, closed by a project model change, closed with all the others, and closed when its
 * lifetime ends. After each step, the shell's RunningTextControls shows whether the manager
 * registered or removed its control there. The container lives on its own lifetime, nested in the
 * test's, so that the last step can end it alone.
 */
using System.Linq;
using JetBrains.Application.Catalogs;
using JetBrains.Application.changes;
using JetBrains.Application.Components;
using JetBrains.DocumentModel;
using JetBrains.IDE;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.Model2.Transaction;
using JetBrains.TestFramework.Application.Zones;
using JetBrains.TestFramework.IDE.EditorManager;
using JetBrains.TextControl;
using JetBrains.TextControl.TextControlsManagement;
using JetBrains.TextControl.WinFormsImpl;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.TestFramework.IDE.Tests
{
  /// <summary>The test shell of the IDE components' tests.</summary>
  public interface IIdeTestsEnvZone : ITestsEnvZone, IProjectModelZone, IDocumentModelZone, ITextControlsZone
  {
  }

  /// <summary>The editors of a test's solution: one text control per open file, in no window, made by the solution's
  /// container over the test environment's shell.</summary>
  [TestFixture]
  public class TestEditorManagerTests : TestEnvironmentAssembly<IIdeTestsEnvZone>
  {
    /// <summary>The host's handler of making files writable, which the editors' sync takes: it only hands it on.</summary>
    private sealed class Host : IEnsureWritableHandler
    {
    }

    [Test]
    public void AFileOpensOnceInATextControlThatClosesWithItsEditor()
    {
      Lifetime.Using(lifetime =>
      {
        // A temporary folder bound to the test's lifetime. The solution file S.sln in it is never
        // written; only its path is given to the solution.
        var folder = FileSystemDefinition.CreateTemporaryDirectory(lifetime, null, "editors");
        var path = folder / "a.txt";
        path.WriteAllText("text");
        var shell = WaitForStartedTestShell();
        var changeManager = shell.GetComponent<ChangeManager>();
        var running = shell.GetComponent<RunningTextControls>();
        // The same change manager is given to this solution and later fires the project model
        // changes, so the editors hear of them.
        var solution = new SolutionElement(folder / "S.sln", null, changeManager, null, null);
        // A nested lifetime for the container, so that ending it at the close of the test does not
        // end the test's own lifetime.
        var editorsLifetime = Lifetime.Define(lifetime);
        // The open solution's components, as the IDE makes them.
        var catalog = ComponentCatalog.Create(FileSystemPath.Parse(TestContext.CurrentContext.TestDirectory), null, typeof(IIdeTestsEnvZone));
        // Registering the solution and Host, then chaining to the shell, lets solution components
        // reach shell components such as RunningTextControls.
        var container = new ComponentContainer(editorsLifetime.Lifetime, "Solution").RegisterCatalog<SolutionComponentAttribute>(new ShellPartCatalogSet(catalog))
          .Register(solution).Register(new Host()).ChainTo(shell).Compose();
        var editors = container.GetComponent<IEditorManager>();

        // Opening by path gives a text control over the file's content, which is four characters
        // long.
        var textControl = editors.OpenFileAsync(path, new OpenFileOptions()).Result;
        // After the open, the solution is expected to hold exactly one project file at that
        // location.
        var file = solution.FindProjectItemsByLocation(path).OfType<IProjectFile>().Single();
        Assert.That(((TextControlImpl) textControl).Document.Buffer.Length, Is.EqualTo("text".Length));
        // Opening again, by project file or by path, returns the same control, so each file has at
        // most one open control.
        Assert.That(editors.OpenProjectFileAsync(file, new OpenFileOptions()).Result, Is.SameAs(textControl));
        Assert.That(editors.OpenFileAsync(path, new OpenFileOptions()).Result, Is.SameAs(textControl));
        Assert.That(editors.IsOpenedInTextControl(file) && editors.TryGetTextControl(file) == textControl);
        Assert.That(running.TextControls, Is.EqualTo(new[] {textControl}));

        // Closing removes the control from both the manager and the running controls.
        editors.CloseTextControl(textControl, default(CloseTextControlSaveOptions));
        Assert.That(editors.IsOpenedInTextControl(file) || editors.TryGetTextControl(file) != null, Is.False);
        Assert.That(running.TextControls, Is.Empty);

        editors.OpenProjectFileAsync(file, new OpenFileOptions()).Wait();
        // This change comes from a different SolutionElement, so changes are matched by solution
        // as well as by file.
        changeManager.OnProviderChanged(new SolutionElement(folder / "Other.sln", null, changeManager, null, null), new ProjectModelChange(file, true));
        Assert.That(editors.IsOpenedInTextControl(file), "a change of another solution closes nothing");
        // The same file change, nested under a change of this solution, closes the file's editor.
        changeManager.OnProviderChanged(solution, new ProjectModelChange(solution, false, new ProjectModelChange(file, true)));
        Assert.That(editors.IsOpenedInTextControl(file), Is.False);
        Assert.That(running.TextControls, Is.Empty);

        editors.OpenProjectFileAsync(file, new OpenFileOptions()).Wait();
        ((TestEditorManager) editors).TestCloseAllTextControls();
        // TestCloseAllTextControls leaves no running controls.
        Assert.That(running.TextControls, Is.Empty);
        editors.OpenProjectFileAsync(file, new OpenFileOptions()).Wait();
        // Ending the container's lifetime also closes the control that is still open.
        editorsLifetime.Terminate();
        Assert.That(running.TextControls, Is.Empty);
      });
    }
  }
}
