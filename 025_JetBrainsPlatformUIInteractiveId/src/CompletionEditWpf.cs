using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using JetBrains.Application.UI.Controls.JetPopupMenu.Detail;
using JetBrains.Application.UI.Controls.PickerDialog;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  /// <summary>
  /// A text box with a completion list: the items of its settings' completion model pop up under it while it has the
  /// focus and there are any; Up and Down choose an item, Enter and Tab put the chosen item's key in the box. Its text and
  /// caret are also properties, kept in step with the box.
  /// </summary>
  public class CompletionEditWpf : TextBox
  {
    protected readonly Lifetime myLifetime;
    protected readonly CompletionPickerEditComponents myComponents;
    protected bool myUseCamelHumps;
    private readonly ListBox myList = new ListBox();
    private readonly Popup myPopup;

    public CompletionEditWpf(CompletionPickerEditComponents components, Lifetime lifetime)
    {
      myComponents = components;
      myLifetime = lifetime;
      Text = new Property<string>(lifetime, "CompletionEditWpf.Text", string.Empty);
      CaretPosition = new Property<int>(lifetime, "CompletionEditWpf.CaretPosition", 0);
      Settings = new Property<CompletionFrontendPickerSettings>(lifetime, "CompletionEditWpf.Settings");
      myPopup = new Popup {PlacementTarget = this, Placement = PlacementMode.Bottom, Child = myList, StaysOpen = false};

      Text.Change.Advise(lifetime, value =>
      {
        if (base.Text != value)
          base.Text = value ?? string.Empty;
      });
      TextChanged += (sender, args) => Text.Value = base.Text;
      CaretPosition.Change.Advise(lifetime, value =>
      {
        if (CaretIndex != value && value >= 0 && value <= base.Text.Length)
          CaretIndex = value;
      });
      SelectionChanged += (sender, args) => CaretPosition.Value = CaretIndex;
      Settings.Change.Advise(lifetime, settings => settings?.CompletionModel.Change.Advise(lifetime, model =>
      {
        if (model != null)
          model.Items.CollectionChanged += (sender, args) => ShowItems();
      }));
      LostFocus += (sender, args) => myPopup.IsOpen = false;
    }

    /// <summary>The text in the box.</summary>
    public new IProperty<string> Text { get; }

    /// <summary>The caret's offset in the text.</summary>
    public IProperty<int> CaretPosition { get; }

    public IProperty<CompletionFrontendPickerSettings> Settings { get; }

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
      base.OnPreviewKeyDown(e);
      var model = Settings.Value?.CompletionModel.Value;
      if (model == null || model.Items.Count == 0)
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
            Complete(model.Items[model.SelectedIndex.Value]);
          e.Handled = true;
          break;
      }
      myList.SelectedIndex = model.SelectedIndex.Value;
    }

    private void Complete(JetPopupMenuItem item)
    {
      Text.Value = item.Key?.ToString() ?? string.Empty;
      CaretIndex = base.Text.Length;
      myPopup.IsOpen = false;
    }

    private void ShowItems()
    {
      var model = Settings.Value?.CompletionModel.Value;
      myList.ItemsSource = model?.Items.Select(item => item.DisplayName.Text).ToList();
      myPopup.IsOpen = IsKeyboardFocused && model != null && model.Items.Count > 0;
    }
  }
}
