using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using JetBrains.Application.UI.Controls.GotoByName;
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
  public class CompletionEditWpf : CompletionEditWpf<CompletionFrontendPickerSettings>
  {
    protected readonly CompletionPickerEditComponents myComponents;
    protected bool myUseCamelHumps;

    public CompletionEditWpf(CompletionPickerEditComponents components, Lifetime lifetime)
      : base(lifetime, "CompletionEditWpf", settings => settings.CompletionModel)
    {
      myComponents = components;
      CaretPosition = new Property<int>(lifetime, "CompletionEditWpf.CaretPosition", 0);
      CaretPosition.Change.Advise(lifetime, value =>
      {
        if (CaretIndex != value && value >= 0 && value <= ((TextBox) this).Text.Length)
          CaretIndex = value;
      });
      SelectionChanged += (sender, args) => CaretPosition.Value = CaretIndex;
    }

    /// <summary>The caret's offset in the text.</summary>
    public IProperty<int> CaretPosition { get; }
  }

  /// <summary>
  /// A text box with a completion list, whatever settings hold its completion model: the model's items pop up under it
  /// while it has the focus and there are any; Up and Down choose an item, Enter and Tab complete the chosen one. Its
  /// text is also a property, kept in step with the box.
  /// </summary>
  public class CompletionEditWpf<TSettings> : TextBox where TSettings : class
  {
    protected readonly Lifetime myLifetime;
    private readonly Func<TSettings, IProperty<GotoByNameModel>> myCompletionModel;
    private readonly ListBox myList = new ListBox();
    private readonly Popup myPopup;

    protected CompletionEditWpf(Lifetime lifetime, string name, Func<TSettings, IProperty<GotoByNameModel>> completionModel)
    {
      myLifetime = lifetime;
      myCompletionModel = completionModel;
      Text = new Property<string>(lifetime, name + ".Text", string.Empty);
      Settings = new Property<TSettings>(lifetime, name + ".Settings");
      myPopup = new Popup {PlacementTarget = this, Placement = PlacementMode.Bottom, Child = myList, StaysOpen = false};

      Text.Change.Advise(lifetime, value =>
      {
        if (base.Text != value)
          base.Text = value ?? string.Empty;
      });
      TextChanged += (sender, args) => Text.Value = base.Text;
      Settings.Change.Advise(lifetime, settings =>
      {
        if (settings != null)
          completionModel(settings).Change.Advise(lifetime, model =>
          {
            if (model != null)
              model.Items.CollectionChanged += (sender, args) => ShowItems();
          });
      });
      LostFocus += (sender, args) => IsListShown = false;
    }

    /// <summary>The text in the box.</summary>
    public new IProperty<string> Text { get; }

    public IProperty<TSettings> Settings { get; }

    /// <summary>The completion model of the current settings, if any.</summary>
    protected GotoByNameModel CompletionModel => Settings.Value == null ? null : myCompletionModel(Settings.Value).Value;

    /// <summary>Whether the completion list is open under the box.</summary>
    protected virtual bool IsListShown
    {
      get => myPopup.IsOpen;
      set => myPopup.IsOpen = value;
    }

    /// <summary>Whether Up, Down, Enter and Tab go to the completion list now.</summary>
    protected virtual bool TakesListKeys => true;

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
      base.OnPreviewKeyDown(e);
      var model = CompletionModel;
      if (model == null || model.Items.Count == 0 || !TakesListKeys)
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

    /// <summary>Puts the chosen item's text in the box, the caret after it, then <see cref="OnCompleted"/>.</summary>
    private void Complete(JetPopupMenuItem item)
    {
      Text.Value = TextOf(item);
      CaretIndex = base.Text.Length;
      OnCompleted();
    }

    /// <summary>What follows an item's completion: the list closes.</summary>
    protected virtual void OnCompleted() => IsListShown = false;

    /// <summary>The text that an item puts in the box: its key.</summary>
    protected virtual string TextOf(JetPopupMenuItem item) => item.Key?.ToString() ?? string.Empty;

    protected virtual void ShowItems()
    {
      var model = CompletionModel;
      myList.ItemsSource = model?.Items.Select(item => item.DisplayName.Text).ToList();
      IsListShown = IsKeyboardFocused && model != null && model.Items.Count > 0;
    }
  }
}
