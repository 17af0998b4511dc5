/*
 * Shows that EditResourceValueFormProviderInteractive, made by a container holding a main window
 * and a UITaskExecutor, opens a ResourceEditorForm modally with the main window as owner. OK
 * copies the edited text into the resource. Show blocks while the modal editor runs, so a WinForms
 * timer ticking inside that modal loop does the work: it finds the editor, records its owner and
 * modality, types new text and clicks the accept button. The assertions run after Show returns,
 * when the editor is closed and disposed.
 */
using System.Linq;
using System.Windows.Forms;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Components;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.UI.Progress;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.I18n.Services.Actions;
using JetBrains.MelbeTra.Psi;
using JetBrains.PsiFeatures.UIInteractive.Features.I18n.Actions;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Tests
{
  public class EditResourceValueFormProviderTests
  {
    /// <summary>
    /// Serves as both main window and branding: its form is the primary window, and
    /// MakeWindowCaption appends " - Product", which the editor's title check relies on.
    /// </summary>
    private sealed class MainWindow : IMainWindow, IWindowBranding
    {
      public readonly Form Window = new Form {Text = "Main", ShowInTaskbar = false};
      public IWin32Window GetPrimaryWindow() => Window;
      public string ProductDisplayName => "Product";
      public IProperty<System.Drawing.Icon> WindowIcon { get; } = new Property<System.Drawing.Icon>("WindowIcon");
      public string MakeWindowCaption(string caption) => caption + " - Product";
    }

    private sealed class Resource : IResourceItemDeclaredElement
    {
      public string ShortName => "Greeting";
      public string Value { get; set; } = "Hello";
    }

    /// <summary>
    /// The shell's provider, in place of the engine's that shows nothing, opens the resource's editor modally over the
    /// active window; the value edited there is the resource's once the editor is closed with OK.
    /// </summary>
    [Test]
    public void TheEditorOpensOverTheActiveWindowAndTheValueIsKeptOnOk()
    {
      using var lifetime = new LifetimeDefinition();
      var mainWindow = new MainWindow();
      var container = new ComponentContainer(lifetime.Lifetime, "Shell").Register(mainWindow).Register(new UITaskExecutor());
      // The container builds the interactive provider, and the cast shows it can be used as an
      // EditResourceValueFormProviderStub.
      var provider = (EditResourceValueFormProviderStub) container.Create(typeof(EditResourceValueFormProviderInteractive));
      var resource = new Resource();
      Form editor = null, owner = null;
      var modal = false;
      // Polls every 50 ms until the editor form is open.
      var timer = new Timer {Interval = 50};
      timer.Tick += (sender, args) =>
      {
        editor = System.Windows.Forms.Application.OpenForms.OfType<ResourceEditorForm>().FirstOrDefault();
        // Before the form opens, the tick returns and the timer fires again.
        if (editor == null)
          return;
        // The timer is stopped first so that no later tick acts on the same form.
        timer.Stop();
        // Asserted once the editor is closed: the owner and modality that it is shown with.
        (owner, modal) = (editor.Owner, editor.Modal);
        // The form's only TextBox holds the value; its text at accept time is what reaches
        // resource.Value.
        editor.Controls.OfType<TextBox>().Single().Text = "Hello, world";
        ((Button) editor.AcceptButton).PerformClick();
      };
      // The main window and the timer are disposed only after Show returns, that is, after the
      // editor has closed.
      using (mainWindow.Window)
      using (timer)
      {
        // The main window is shown before Show so that it is the active window the editor takes as
        // its owner.
        mainWindow.Window.Show();
        timer.Start();
        // Blocks until the editor closes; the timer's tick runs within its modal loop.
        provider.Show(resource);
      }

      Assert.That(editor, Is.Not.Null);
      Assert.That(owner, Is.SameAs(mainWindow.Window));
      Assert.That(modal, Is.True);
      // "Edit " plus the resource's ShortName goes through MakeWindowCaption: "Edit Greeting"
      // becomes "Edit Greeting - Product".
      Assert.That(editor.Text, Is.EqualTo("Edit Greeting - Product"));
      Assert.That(editor.IsDisposed, Is.True);
      Assert.That(resource.Value, Is.EqualTo("Hello, world"));
    }
  }
}
