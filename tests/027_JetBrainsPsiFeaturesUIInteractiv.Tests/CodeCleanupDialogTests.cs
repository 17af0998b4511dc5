using System.IO;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Components;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Fonts;
using JetBrains.Application.UI.Help;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.CodeCleanup;
using JetBrains.MelbeTra.Features.Altering.CodeCleanup;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.Features.Altering.CodeCleanup;
using JetBrains.UI.Controls;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Tests
{
  public class CodeCleanupDialogTests
  {
    private sealed class UIApplication : IUIApplication
    {
      public IShellLocks ShellLocks { get; } = new ShellLocks();
    }

    private sealed class Branding : IWindowBranding
    {
      public string ProductDisplayName => "Product";
      public IProperty<System.Drawing.Icon> WindowIcon { get; } = new Property<System.Drawing.Icon>("WindowIcon");
      public string MakeWindowCaption(string caption) => caption;
    }

    private sealed class Module : ICodeCleanupModule
    {
      public Module(PsiLanguageType language, params CodeCleanupOptionDescriptor[] descriptors)
      {
        LanguageType = language;
        Descriptors = descriptors;
      }

      public PsiLanguageType LanguageType { get; }
      public System.Collections.Generic.ICollection<CodeCleanupOptionDescriptor> Descriptors { get; }
    }

    [Test]
    public void TheDialogShowsWhatTheChosenProfileDoesForTheFilesLanguages()
    {
      var lifetime = new LifetimeDefinition();
      var settings = new SettingsStore();
      Shell.Start(new ComponentContainer(lifetime.Lifetime, "Shell").Register(new FontsManager()).Register(new DocumentSettings()));
      var solution = new SolutionElement(FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "cleanup.sln")), null, null, null, null);
      SolutionModelEx.AttachComponentContainer(solution, new ComponentContainer(lifetime.Lifetime, "Solution").Register(settings));

      var csharp = new PsiLanguageType("CSHARP", "C#");
      var css = new PsiLanguageType("CSS", "CSS");
      var reformat = new CodeCleanupOptionDescriptor("Reformat code", false);
      var optimizeImports = new CodeCleanupOptionDescriptor("Optimize imports", false);
      var cssOrder = new CodeCleanupOptionDescriptor("Order properties", false);
      var cleanupSettings = new CodeCleanupSettingsComponent(new ICodeCleanupModule[]
      {
        new Module(csharp, reformat, optimizeImports), new Module(css, cssOrder), new Module(null, new CodeCleanupOptionDescriptor("Any language", true))
      });
      var full = new CodeCleanupProfile("Full Cleanup");
      full.SetSetting(reformat, true);
      full.SetSetting(optimizeImports, true);
      var reformatOnly = new CodeCleanupProfile("Reformat Code");
      reformatOnly.SetSetting(reformat, true);
      cleanupSettings.AddProfile(full);
      cleanupSettings.AddProfile(reformatOnly);
      var store = settings.BindToContextTransient(ContextRange.ApplicationWide);
      cleanupSettings.SetRecentlyUsedProfile(store, reformatOnly);

      var collector = new CodeCleanupFilesCollector(solution, ActionScope.SingleFile,
        new ProjectFileImpl(FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "Program.cs"))), new[] {csharp});
      using (var dialog = new CodeCleanupDialog(new UIApplication(), collector, false, store, cleanupSettings, new Branding(), new HelpSystem()))
      {
        Assert.That(dialog.Text, Is.EqualTo("Code Cleanup"));
        Assert.That(Texts(dialog), Has.Member("Clean up code in file Program.cs"));
        // The profile run last is chosen; only the options of the files' language show, with the profile's values.
        Assert.That(dialog.SelectedProfile, Is.SameAs(reformatOnly));
        Assert.That(Description(dialog), Is.EqualTo(" Reformat code: Yes\n Optimize imports: No"));
        Assert.That(dialog.Controls.Find("Run", true).Single().Enabled, Is.True);
        // Undo can't be offered over one file, and the silent cleanup's choice isn't asked for.
        Assert.That(dialog.Controls.Find("OpenFilesCheckbox", true).Single().Visible, Is.False);
        Assert.That(dialog.UseSelectedProfileAsSilent, Is.False);

        dialog.Controls.OfType<Control>().SelectMany(All).OfType<ListBox>().Single().SelectedItem = "Full Cleanup";
        Assert.That(dialog.SelectedProfile, Is.SameAs(full));
        Assert.That(Description(dialog), Is.EqualTo(" Reformat code: Yes\n Optimize imports: Yes"));
      }
      lifetime.Terminate();
    }

    private static System.Collections.Generic.IEnumerable<Control> All(Control control) =>
      new[] {control}.Concat(control.Controls.OfType<Control>().SelectMany(All));

    private static System.Collections.Generic.IEnumerable<string> Texts(Form dialog) =>
      dialog.Controls.OfType<Control>().SelectMany(All).OfType<RichTextLabel>().Select(label => label.RichTextBlock.Text);

    private static string Description(Form dialog) =>
      dialog.Controls.OfType<Control>().SelectMany(All).OfType<RichTextLabel>().Last().RichTextBlock.Text;
  }
}
