/*
 * Checks FolderSubstitutionEditorDialog after Shell.Start with a container holding only window
 * branding. The text boxes start from the given substitution, and OK is enabled only while both
 * folder boxes are non-empty. FolderSubstitution reads back the edited folders together with the
 * Enabled flag the dialog was given.
 */
using System.Linq;
using System.Windows.Forms;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Components;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.ExternalSources.Pdb;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.PsiFeatures.UIInteractive.Features.ExternalSources.Pdb.FolderSubstitutions;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Tests
{
  public class FolderSubstitutionEditorDialogTests
  {
    private sealed class Branding : IWindowBranding
    {
      public string ProductDisplayName => "Product";
      public IProperty<System.Drawing.Icon> WindowIcon { get; } = new Property<System.Drawing.Icon>("WindowIcon");
      public string MakeWindowCaption(string caption) => caption;
    }

    [Test]
    public void TheDialogEditsBothFoldersAndKeepsWhetherTheSubstitutionIsUsed()
    {
      var lifetime = new LifetimeDefinition();
      Shell.Start(new ComponentContainer(lifetime.Lifetime, "Shell").Register(new Branding()));
      // Starts with a source folder, an empty target and Enabled false.
      using (var dialog = new FolderSubstitutionEditorDialog(new FolderSubstitution(@"C:\Build\src", "", false)))
      {
        var boxes = dialog.Controls.OfType<TextBox>().ToList();
        var source = boxes.Single(box => box.Name == "mySourceFolderTextBox");
        var target = boxes.Single(box => box.Name == "myTargetFolderTextBox");
        var ok = dialog.Controls.OfType<Button>().Single(button => button.Name == "myOkButton");

        // OK waits for both folders.
        Assert.That(source.Text, Is.EqualTo(@"C:\Build\src"));
        // Disabled because the target folder is empty.
        Assert.That(ok.Enabled, Is.False);
        target.Text = "/home/me/src";
        Assert.That(ok.Enabled, Is.True);
        source.Text = "";
        // Clearing either folder disables OK again.
        Assert.That(ok.Enabled, Is.False);

        source.Text = "/build/src";
        // Read while the dialog is still open, with no OK clicked, so the value reflects the
        // boxes' current text.
        var edited = dialog.FolderSubstitution;
        Assert.That(edited.SourceFolder, Is.EqualTo("/build/src"));
        Assert.That(edited.TargetFolder, Is.EqualTo("/home/me/src"));
        // The dialog does not change this flag; the false passed to the constructor comes back.
        Assert.That(edited.Enabled, Is.False);
      }
      // Terminated after the dialog is disposed, ending the shell's container.
      lifetime.Terminate();
    }
  }
}
