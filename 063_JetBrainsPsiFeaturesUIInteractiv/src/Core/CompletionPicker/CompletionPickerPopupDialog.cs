/*
 * A form for typing a type name: a docked text box kept in two-way sync with TypeChooserText, plus
 * OK and Cancel buttons that close the form with their DialogResult. Both exposed properties live
 * on a lifetime the form owns, and that lifetime ends when the form is disposed, which also drops
 * the subscription that writes the property back into the box.
 */
using System.Windows.Forms;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.Tooltips;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.UI.CompletionPicker;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.UIInteractive.Core.CompletionPicker
{
  /// <summary>
  /// The dialog that picks a type's name with completion, written from its caller (the live templates' UI helper) as
  /// 039 holds it not: the name typed, kept in <see cref="TypeChooserText"/>, and the completion settings that offer the
  /// names.
  /// </summary>
  public class CompletionPickerPopupDialog : Form
  {
    /// <summary>
    /// Owns the lifetime of both properties and of the Advise callback below; it is terminated only
    /// in Dispose(true).
    /// </summary>
    private readonly LifetimeDefinition myLifetime = new LifetimeDefinition();

    public CompletionPickerPopupDialog(IUIApplication uiApplication, ITooltipManager tooltipManager, IWindowsHookManager windowsHookManager,
      IMainWindowPopupWindowContext windowPopupWindowContext, PopupWindowManager popupWindowManager, ISolution solution)
    {
      Text = "Choose Type";
      StartPosition = FormStartPosition.CenterParent;
      ShowInTaskbar = false;
      // Starts as the empty string, so the box and the property agree before either is edited.
      TypeChooserText = new Property<string>(myLifetime.Lifetime, "CompletionPickerPopupDialog.TypeChooserText", "");
      Settings = new Property<CompletionPickerSettings>(myLifetime.Lifetime, "CompletionPickerPopupDialog.Settings");
      var name = new TextBox {Dock = DockStyle.Top};
      name.TextChanged += (sender, args) => TypeChooserText.Value = name.Text;
      TypeChooserText.Change.Advise(myLifetime.Lifetime, value =>
      {
        // Writing name.Text raises TextChanged, which writes the property again; skipping equal
        // values keeps a typed change from being echoed back into the box.
        if (name.Text != value)
          name.Text = value;
      });
      var ok = new Button {Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom};
      var cancel = new Button {Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom};
      Controls.Add(name);
      Controls.Add(ok);
      Controls.Add(cancel);
      // Enter presses OK and Escape presses Cancel; each button's DialogResult closes a form shown
      // modally with that result.
      AcceptButton = ok;
      CancelButton = cancel;
    }

    public IProperty<string> TypeChooserText { get; }

    public IProperty<CompletionPickerSettings> Settings { get; }

    protected override void Dispose(bool disposing)
    {
      // Only explicit disposal ends the lifetime, not a finalizer call; base disposal of the
      // controls follows it.
      if (disposing)
        myLifetime.Terminate();
      base.Dispose(disposing);
    }
  }
}
