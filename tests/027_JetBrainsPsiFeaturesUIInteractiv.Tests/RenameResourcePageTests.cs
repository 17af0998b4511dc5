/*
 * Checks the interactive rename page for a resource. The test builds a shell container whose
 * catalog scans only a temporary copy of the interactive features assembly, under the
 * IResourcesUIZone zone. It attaches a solution container that holds completion-picker edit
 * components. It then resolves the single page factory stub and makes a page over rename arguments
 * for a test resource. The page is driven in order through Initialize, an edit of its name box,
 * Commit, and RefreshContents once the resource no longer resolves.
 */
using System.IO;
using System.Linq;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.I18n.Services.Refactoring.Rename;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.Core.CompletionPicker;
using JetBrains.PsiFeatures.UIInteractive.Features.I18n.Refactoring.Rename;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Tests
{
  /// <summary>
  /// Given as the zone type when the shell's component catalog is created, so the catalog is built
  /// for this zone alone.
  /// </summary>
  public interface IResourcesUIZone : IZone
  {
  }

  public class RenameResourcePageTests
  {
    /// <summary>
    /// Serves as both the declared element and its own pointer. FindDeclaredElement returns this
    /// object until Removed is set, then null.
    /// </summary>
    private sealed class Resource : IDeclaredElement, IDeclaredElementPointer<IDeclaredElement>
    {
      public bool Removed;
      public string ShortName => "Greeting";
      public IDeclaredElement FindDeclaredElement() => Removed ? null : this;
    }

    /// <summary>The engine asks the shell's page factory for the rename of a resource: the interactive one gives the page,
    /// which shows the resource's name and commits the typed one into the rename's arguments, with no next page; the page
    /// stops the wizard once the resource is gone.</summary>
    [Test]
    public void TheRenamePageCommitsTheTypedNameOfTheResource()
    {
      using var lifetime = new LifetimeDefinition();
      // A random folder name keeps separate runs from sharing a directory. Terminating the
      // lifetime at the end of the using deletes the folder and its contents.
      var folder = Path.Combine(Path.GetTempPath(), "027-shell-" + Path.GetRandomFileName());
      Directory.CreateDirectory(folder);
      lifetime.Lifetime.OnTermination(() => Directory.Delete(folder, true));
      // Only this one assembly is copied, so the catalog created over the folder finds that
      // assembly's parts and no others.
      File.Copy(typeof(RenameResourcePageFactoryInteractive).Assembly.Location, Path.Combine(folder, Path.GetFileName(typeof(RenameResourcePageFactoryInteractive).Assembly.Location)));
      var shell = new ComponentContainer(lifetime.Lifetime, "Shell")
        .RegisterCatalog<ShellComponentAttribute>(new ShellPartCatalogSet(ComponentCatalog.Create(FileSystemPath.Parse(folder), null, typeof(IResourcesUIZone))));
      var solution = new SolutionElement(FileSystemPath.Parse(Path.Combine(folder, "App.sln")), null, null, null, null);
      SolutionModelEx.AttachComponentContainer(solution, new ComponentContainer(lifetime.Lifetime, "Solution")
        .Register(new CompletionPickerEditComponents(null, null, null, null, null)));
      var resource = new Resource();
      // The current name "Greeting" is what the page's edit is expected to show after Initialize.
      // Commit writes the edited name into ResourceElementNewName on this same arguments object.
      var arguments = new RenameResourceDrivenWorkflow.Arguments(resource, "Greeting", new[] {"Greeting", "Welcome"}, null);

      // Single() fails the test unless exactly one factory stub is resolved from the shell's
      // catalog.
      var page = shell.GetComponents<RenameResourcePageFactoryStub>().Single().Create(arguments, solution);
      // The page is cast to a WinForms control to reach its child name edit. The edit's Text
      // property is what the test reads and writes.
      var edit = ((System.Windows.Forms.Control) page).Controls.OfType<NameCompletionEdit>().Single();

      Assert.That(page.Initialize(null), Is.True);
      Assert.That(edit.Text.Value, Is.EqualTo("Greeting"));
      edit.Text.Value = "Welcome";
      Assert.That(page.Commit(null), Is.Null);
      Assert.That(arguments.ResourceElementNewName, Is.EqualTo("Welcome"));
      // With Removed set, FindDeclaredElement returns null, and RefreshContents is expected to
      // return false.
      resource.Removed = true;
      Assert.That(page.RefreshContents(null), Is.False);
    }
  }
}
