using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using CompletionPickerSettings = JetBrains.PsiFeatures.UIInteractive.Core.Controls.CompletionPickerSettings;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Core.CompletionPicker
{
  /// <summary>
  /// 025's text box with a completion list, on the completion picker settings: the list shows while
  /// <see cref="IsCompletionListVisible"/> says so (the first item chosen when the model asks so), and takes the keys only
  /// then; Enter and Tab execute the chosen item: its key becomes the text, and the execution is told.
  /// </summary>
  public class CompletionPickerEditWpf : Platform.UIInteractive.Ide.Controls.CompletionEditWpf<CompletionPickerSettings>
  {
    protected readonly CompletionPickerEditComponents myComponents;

    public CompletionPickerEditWpf(CompletionPickerEditComponents components, Lifetime lifetime)
      : base(lifetime, "CompletionPickerEditWpf", settings => settings.CompletionModel)
    {
      myComponents = components;
      IsCompletionListVisible = new Property<bool>(lifetime, "CompletionPickerEditWpf.IsCompletionListVisible", false);
      CompletionListExecuteSelectedItem = new Signal<OutEventArgs<bool>>("CompletionPickerEditWpf.CompletionListExecuteSelectedItem");
      IsCompletionListVisible.Change.Advise(lifetime, visible => base.IsListShown = visible);
    }

    /// <summary>Whether the completion list is shown.</summary>
    public IProperty<bool> IsCompletionListVisible { get; }

    /// <summary>Fired when the chosen item of the completion list is executed.</summary>
    public ISignal<OutEventArgs<bool>> CompletionListExecuteSelectedItem { get; }

    /// <summary>Hides the button that opens the tree of the settings' items beside the box; this edit shows none.</summary>
    public void HideTreeButton()
    {
    }

    protected override bool IsListShown
    {
      get => IsCompletionListVisible.Value;
      set => IsCompletionListVisible.Value = value;
    }

    protected override bool TakesListKeys => IsCompletionListVisible.Value;

    protected override void OnCompleted() => CompletionListExecuteSelectedItem.Fire(new OutEventArgs<bool>());

    protected override void ShowItems()
    {
      var model = CompletionModel;
      if (model != null && model.AutoselectFirstItem.Value && model.Items.Count > 0 && model.SelectedIndex.Value < 0)
        model.SelectedIndex.Value = 0;
      base.ShowItems();
    }
  }
}
