using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using JetBrains.Application.UI.Controls.JetPopupMenu.Detail;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using CompletionPickerSettings = JetBrains.PsiFeatures.UIInteractive.Core.Controls.CompletionPickerSettings;
using JetBrains.Util;
using Key = System.Windows.Input.Key;

namespace JetBrains.PsiFeatures.UIInteractive.Core.CompletionPicker
{
  /// <summary>
  /// A text box with a completion list: the items of its settings' completion model pop up under it while it has the
  /// focus and there are any (the first one chosen when the model asks so); Up and Down choose an item, Enter and Tab
  /// execute the chosen one: its key becomes the text, and the execution is told. Its text is also a property, kept in
  /// step with the box.
  /// </summary>
  public class CompletionPickerEditWpf : TextBox
  {
    protected readonly Lifetime myLifetime;
    protected readonly CompletionPickerEditComponents myComponents;
    private readonly ListBox myList = new ListBox();
    private readonly Popup myPopup;

    public CompletionPickerEditWpf(CompletionPickerEditComponents components, Lifetime lifetime)
    {
      myComponents = components;
      myLifetime = lifetime;
      Text = new Property<string>(lifetime, "CompletionPickerEditWpf.Text", string.Empty);
      Settings = new Property<CompletionPickerSettings>(lifetime, "CompletionPickerEditWpf.Settings");
      IsCompletionListVisible = new Property<bool>(lifetime, "CompletionPickerEditWpf.IsCompletionListVisible", false);
      CompletionListExecuteSelectedItem = new Signal<OutEventArgs<bool>>("CompletionPickerEditWpf.CompletionListExecuteSelectedItem");
      myPopup = new Popup {PlacementTarget = this, Placement = PlacementMode.Bottom, Child = myList, StaysOpen = false};

      Text.Change.Advise(lifetime, value =>
      {
        if (base.Text != value)
          base.Text = value ?? string.Empty;
      });
      TextChanged += (sender, args) => Text.Value = base.Text;
      IsCompletionListVisible.Change.Advise(lifetime, visible => myPopup.IsOpen = visible);
      Settings.Change.Advise(lifetime, settings => settings?.CompletionModel.Change.Advise(lifetime, model =>
      {
        if (model != null)
          model.Items.CollectionChanged += (sender, args) => ShowItems();
      }));
      LostFocus += (sender, args) => IsCompletionListVisible.Value = false;
    }

    /// <summary>The text in the box.</summary>
    public new IProperty<string> Text { get; }

    public IProperty<CompletionPickerSettings> Settings { get; }

    /// <summary>Whether the completion list is shown.</summary>
    public IProperty<bool> IsCompletionListVisible { get; }

    /// <summary>Fired when the chosen item of the completion list is executed.</summary>
    public ISignal<OutEventArgs<bool>> CompletionListExecuteSelectedItem { get; }

    /// <summary>Hides the button that opens the tree of the settings' items beside the box; this edit shows none.</summary>
    public void HideTreeButton()
    {
    }

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
      base.OnPreviewKeyDown(e);
      var model = Settings.Value?.CompletionModel.Value;
      if (model == null || model.Items.Count == 0 || !IsCompletionListVisible.Value)
        return;
      switch (e.Key)
      {
        case Key.Down:
          model.SelectedIndex.Value = (model.SelectedIndex.Value + 1) % model.Items.Count;
          e.Handled = true;
          break;
        case Key.Up:
          model.SelectedIndex.Value = (model.SelectedIndex.Value + model.Items.Count - 1) % model.Items.Count;
          e.Handled = true;
          break;
        case Key.Return:
        case Key.Tab:
          if (model.SelectedIndex.Value >= 0)
            Execute(model.Items[model.SelectedIndex.Value]);
          e.Handled = true;
          break;
      }
      myList.SelectedIndex = model.SelectedIndex.Value;
    }

    private void Execute(JetPopupMenuItem item)
    {
      Text.Value = item.Key?.ToString() ?? string.Empty;
      CaretIndex = base.Text.Length;
      CompletionListExecuteSelectedItem.Fire(new OutEventArgs<bool>());
    }

    private void ShowItems()
    {
      var model = Settings.Value?.CompletionModel.Value;
      myList.ItemsSource = model?.Items.Select(item => item.DisplayName.Text).ToList();
      if (model != null && model.AutoselectFirstItem.Value && model.Items.Count > 0 && model.SelectedIndex.Value < 0)
        model.SelectedIndex.Value = 0;
      IsCompletionListVisible.Value = IsKeyboardFocused && model != null && model.Items.Count > 0;
    }
  }
}
