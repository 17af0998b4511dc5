/*
 * Runs the live templates' dialogs end to end inside a component container built fresh for each
 * test: SetUp registers the shell's components and starts the shell, and TearDown ends their
 * lifetime. Each test first schedules a WhenShown callback and then calls the method that opens a
 * modal dialog. The timer fires inside the dialog's own message loop, fills in its controls as a
 * user would and clicks OK. The test then checks what the method returned or wrote.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.changes;
using JetBrains.Application.Components;
using JetBrains.Application.UI.Help;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.StdApplicationUI;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Macros;
using JetBrains.PsiFeatures.UIInteractive.Core.CompletionPicker;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.LiveTemplates;
using JetBrains.MelbeTra.Intentions.Bulbs;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.UIApplication;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Builder;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Context;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.FileTemplates;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Settings;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Templates;
using JetBrains.MelbeTra.LiveTemplates.FileTemplates;
using JetBrains.MelbeTra.LiveTemplates.TemplateBuilder;
using JetBrains.MelbeTra.LiveTemplates.UI;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.LiveTemplates.Tests
{
  /// <summary>The live templates' dialogs as the engine asks for them: the fields of a built template, the name of a new
  /// file and the type of a macro's parameter; each dialog answered as a user would.</summary>
  [TestFixture]
  public class LiveTemplatesDialogsTests
  {
    /// <summary>
    /// Terminated in TearDown, which ends the container built on it.
    /// </summary>
    private LifetimeDefinition myLifetime;
    private ComponentContainer myShell;

    [SetUp]
    public void SetUp()
    {
      myLifetime = new LifetimeDefinition();
      var shellLocks = new ShellLocks();
      var settings = new SettingsStore();
      // Every component is registered as an instance; Make later creates the helpers under test
      // through this container.
      myShell = new ComponentContainer(myLifetime.Lifetime, "Shell").Register(shellLocks).Register(settings).Register(new ActionManager())
        .Register(new UIApplication(shellLocks, null, new UIApplicationMainWindow())).Register(StoredTemplatesProvider.Instance)
        .Register(new HelpSystem()).Register(new EnterNameDialog()).Register(new TemplateScopeManager()).Register(new LiveTemplatesManager())
        .Register(new ChangeManager()).Register(new BulbMenuComponent()).Register(new MainWindow())
        .Register(new WindowBranding(HostInfo.CreateForCurrentWave("IDE"))).Register(new PopupWindowManager());
      MelbeTra.Resources.Shell.Shell.Start(myShell);
    }

    [TearDown]
    public void TearDown() => myLifetime.Terminate();

    /// <summary>The main window's context of popups, which the host hands in.</summary>
    private sealed class MainWindow : IMainWindowPopupWindowContext
    {
      public PopupWindowContextSource Source => null;
    }

    /// <summary>
    /// Creates T through the container; the cast throws if the created object is not a T.
    /// </summary>
    private T Make<T>() => (T) myShell.Create(typeof(T));

    /// <summary>Runs the action on the dialog of the type once it is shown (modal dialogs run their own loop).</summary>
    private static void WhenShown<TForm>(Action<TForm> action) where TForm : Form
    {
      // A Windows Forms timer ticks on the UI thread every 50 ms, so it keeps firing while a modal
      // dialog runs its own loop.
      var timer = new Timer {Interval = 50};
      timer.Tick += (sender, args) =>
      {
        // Only a visible form of the type counts; until one appears, each tick returns and waits
        // for the next.
        var form = System.Windows.Forms.Application.OpenForms.OfType<TForm>().FirstOrDefault(open => open.Visible);
        if (form == null)
          return;
        // The timer is disposed before the action runs, so it cannot fire again while the action
        // works on or closes the dialog.
        timer.Dispose();
        action(form);
      };
      timer.Start();
    }

    /// <summary>
    /// Lists every descendant control depth first, each before its children.
    /// </summary>
    private static IEnumerable<Control> All(Control control) => control.Controls.Cast<Control>().SelectMany(child => new[] {child}.Concat(All(child)));

    /// <summary>
    /// Clicks the first button whose DialogResult is OK, found anywhere in the form's control tree.
    /// </summary>
    private static void Ok(Form form) => All(form).OfType<Button>().First(button => button.DialogResult == DialogResult.OK).PerformClick();

    private sealed class Context : ITemplateContext
    {
      public string Description => "In statements";
    }

    /// <summary>The fields dialog previews the template's text with the fields chosen; OK writes that text and the context
    /// chosen into the template.</summary>
    [Test]
    public void ChosenFieldsAndContextAreWrittenIntoTheTemplate()
    {
      // In "Log(message, level);", "message" starts at 4 and is 7 long, and "level" starts at 13
      // and is 5 long, matching the two field changes below.
      var template = new Template("log", "", "Log(message, level);", true, true, false, new[] {TemplateApplicability.NORMAL});
      var message = new TemplateField("message", new[] {new TextChangeBase(4, 7, "$message$")});
      var level = new TemplateField("level", new[] {new TextChangeBase(13, 5, "$level$")});
      var context = new Context();
      var data = new TemplateBuildingData(new TemplateBuilderResult(template, new[] {message, level}, new ITemplateContext[] {context}));
      WhenShown<FieldsSelectionDialog>(dialog =>
      {
        // Unchecking item 1, level, keeps message as the only field, so only that span is replaced
        // in the preview: "Log($message$, level);".
        All(dialog).OfType<CheckedListBox>().Single().SetItemChecked(1, false);
        Assert.That(All(dialog).OfType<TextBox>().First().Text, Is.EqualTo("Log($message$, level);"));
        Ok(dialog);
      });

      // The call shows the dialog modally and returns true once OK is clicked.
      Assert.That(Make<LiveTemplatesUIHelper>().SetupTemplateBuildingData(data), Is.True);

      Assert.That(template.Text, Is.EqualTo("Log($message$, level);"));
      Assert.That(template.Context, Is.SameAs(context));
    }

    /// <summary>A new file from a file template is named as entered, with the template's extension; a name with a dot is
    /// not taken.</summary>
    [Test]
    public void NewFileIsNamedAsEnteredWithTheTemplatesExtension()
    {
      var template = new Template("class", "New class", "class Order {}", true, true, false, new[] {TemplateApplicability.FILE});
      FileTemplateProperties.FileName.Set(template, "Class");
      // The extension is set with surrounding spaces, yet the created file ends in ".cs", so the
      // extension is trimmed.
      FileTemplateProperties.Extension.Set(template, " cs ");
      var folder = FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "063-" + Path.GetRandomFileName()));
      Directory.CreateDirectory(folder.FullPath);
      try
      {
        WhenShown<Form>(dialog =>
        {
          var name = All(dialog).OfType<TextBox>().Single();
          // The name box starts with the template's file name.
          Assert.That(name.Text, Is.EqualTo("Class"));
          name.Text = "Order.cs";
          var ok = All(dialog).OfType<Button>().First(button => button.DialogResult == DialogResult.OK);
          // A name with a dot disables OK.
          Assert.That(ok.Enabled, Is.False);
          name.Text = "Order";
          Ok(dialog);
        });

        // Result waits for the creation to finish; the file gets the entered name plus the
        // extension, and it holds the template's text unchanged.
        var file = Make<FileTemplateManagerImpl>().CreateFileFromTemplateAsync(new ProjectFolderWithLocation(null, folder), null, null, template).Result;

        Assert.That(file.Name, Is.EqualTo("Order.cs"));
        Assert.That(File.ReadAllText(file.FullPath), Is.EqualTo("class Order {}"));
      }
      finally
      {
        // The recursive delete removes the created file with the folder.
        Directory.Delete(folder.FullPath, true);
      }
    }

    /// <summary>The type picked for a macro's parameter becomes its constant; the picker starts with the one before.</summary>
    [Test]
    public void TypePickedForAMacroBecomesItsParameter()
    {
      WhenShown<CompletionPickerPopupDialog>(dialog =>
      {
        var type = All(dialog).OfType<TextBox>().Single();
        // The picker opens with the previous constant, System.String.
        Assert.That(type.Text, Is.EqualTo("System.String"));
        type.Text = "System.Int32";
        Ok(dialog);
      });

      // The shell locks and the UI application come from the test's container; a new MainWindow is
      // passed for each of the two popup context arguments.
      var parameter = Make<LiveTemplatesUIHelper>().GetMacroParameterWithSolution(new ConstantMacroParameter("System.String"), null,
        myShell.GetComponents<IShellLocks>().Single(), null, new MainWindow(), new MainWindow(), null, myShell.GetComponents<IUIApplication>().Single(), null);

      Assert.That(parameter.Value, Is.EqualTo("System.Int32"));
    }

    /// <summary>A master page's entity is named as a file, but only by an identifier.</summary>
    [Test]
    public void MasterPageEntityIsNamedByAnIdentifier()
    {
      var template = new Template("page", "New page", "", true, true, false, new[] {TemplateApplicability.FILE});
      FileTemplateProperties.FileName.Set(template, "Site");
      FileTemplateProperties.Extension.Set(template, "master");
      WhenShown<Form>(dialog =>
      {
        var name = All(dialog).OfType<TextBox>().Single();
        var ok = All(dialog).OfType<Button>().First(button => button.DialogResult == DialogResult.OK);
        name.Text = "Main Site";
        // A space makes the name an invalid identifier, which disables OK.
        Assert.That(ok.Enabled, Is.False);
        name.Text = "MainSite";
        Ok(dialog);
      });

      var name = Make<LiveTemplatesUIHelper>().GetMasterpageEntityName(template, new TemplateAcceptanceContext(null)).Result;

      // The result is the entered identifier followed by a dot and the template's extension.
      Assert.That(name, Is.EqualTo("MainSite.master"));
    }
  }
}
