using System.Linq;
using JetBrains.Application.changes;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers;
using JetBrains.IDE;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.TestFramework.IDE.EditorManager;
using JetBrains.TextControl;
using JetBrains.TextControl.TextControlsManagement;
using JetBrains.TextControl.WinFormsImpl;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.TestFramework.IDE.Tests
{
  /// <summary>The editors of a test's solution: one text control per open file, in no window.</summary>
  [TestFixture]
  public class TestEditorManagerTests
  {
    [Test]
    public void AFileOpensOnceInATextControlThatClosesWithItsEditor()
    {
      Lifetime.Using(lifetime =>
      {
        var folder = FileSystemDefinition.CreateTemporaryDirectory(lifetime, null, "editors");
        var path = folder / "a.txt";
        path.WriteAllText("text");
        var changeManager = new ChangeManager();
        var running = new RunningTextControls();
        var solution = new SolutionElement(folder / "S.sln", null, changeManager, null, null);
        var editorsLifetime = Lifetime.Define(lifetime);
        IEditorManager editors = new TestEditorManager(editorsLifetime.Lifetime, new DocumentManager(changeManager), new ShellThreading(),
          new TextControlManager(running), changeManager, solution);

        var textControl = editors.OpenFileAsync(path, new OpenFileOptions()).Result;
        var file = solution.FindProjectItemsByLocation(path).OfType<IProjectFile>().Single();
        Assert.That(((TextControlImpl) textControl).Document.Buffer.Length, Is.EqualTo("text".Length));
        Assert.That(editors.OpenProjectFileAsync(file, new OpenFileOptions()).Result, Is.SameAs(textControl));
        Assert.That(editors.OpenFileAsync(path, new OpenFileOptions()).Result, Is.SameAs(textControl));
        Assert.That(editors.IsOpenedInTextControl(file) && editors.TryGetTextControl(file) == textControl);
        Assert.That(running.TextControls, Is.EqualTo(new[] {textControl}));

        editors.CloseTextControl(textControl, default(CloseTextControlSaveOptions));
        Assert.That(editors.IsOpenedInTextControl(file) || editors.TryGetTextControl(file) != null, Is.False);
        Assert.That(running.TextControls, Is.Empty);

        editors.OpenProjectFileAsync(file, new OpenFileOptions()).Wait();
        changeManager.OnProviderChanged(new SolutionElement(folder / "Other.sln", null, changeManager, null, null), new ProjectModelChange(file, true));
        Assert.That(editors.IsOpenedInTextControl(file), "a change of another solution closes nothing");
        changeManager.OnProviderChanged(solution, new ProjectModelChange(solution, false, new ProjectModelChange(file, true)));
        Assert.That(editors.IsOpenedInTextControl(file), Is.False);
        Assert.That(running.TextControls, Is.Empty);

        editors.OpenProjectFileAsync(file, new OpenFileOptions()).Wait();
        ((TestEditorManager) editors).TestCloseAllTextControls();
        Assert.That(running.TextControls, Is.Empty);
        editors.OpenProjectFileAsync(file, new OpenFileOptions()).Wait();
        editorsLifetime.Terminate();
        Assert.That(running.TextControls, Is.Empty);
      });
    }
  }
}
