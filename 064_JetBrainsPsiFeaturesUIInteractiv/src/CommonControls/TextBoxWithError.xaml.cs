/*
 * User control that, each time it is loaded, builds a TranslateCompletionEdit from shell
 * components, configures it from TextViewControlModel and places it in CompletionPickerEditHost.
 * The edit's enabled state follows the control's IsEnabled. Both the event subscription and the
 * edit's settings are released when the lifetime that WhenLoaded supplies ends.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using JetBrains.DataFlow;
using JetBrains.PsiFeatures.UIInteractive.Core.CompletionPicker;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Rider.Model.Refactorings;
using JetBrains.UI.Extensions;
using JetBrains.Util.Extension;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls
{
  /// <summary>
  /// Interaction logic for TextBoxWithError.xaml
  /// </summary>
  public partial class TextBoxWithError : UserControl
  {
    public static readonly DependencyProperty TextViewControlModelProperty =
      DependencyProperty.Register("TextViewControlModel", typeof(RdEditableTextViewModel),
        typeof(TextBoxWithError), new PropertyMetadata(null));

    public TextBoxWithError()
    {
      InitializeComponent();
      this.WhenLoaded(lifetime =>
      {
        // Drops any edit left from an earlier load before a new one is built.
        CompletionPickerEditHost.Child = null;
        var components = Shell.Instance.GetComponent<CompletionPickerEditComponents>();
        var edit = new TranslateCompletionEdit(components, lifetime);
        // The model is read once per load, and no change callback is registered, so setting it
        // later does not reach an edit that already exists.
        if (TextViewControlModel is not null)
          edit.SetProperties(TextViewControlModel);
        DependencyPropertyChangedEventHandler enabledHandler = (e, t) =>
        {
          var enabled = (bool) t.NewValue;
          edit.IsEnabled = enabled;
        };
        this.IsEnabledChanged += enabledHandler;
        lifetime.AddAction(() => this.IsEnabledChanged -= enabledHandler);
        if (TextViewControlModel is not null && !TextViewControlModel.Description.IsNullOrEmpty())
          edit.Margin = new Thickness(5, 0, 0, 0);
        edit.Name = "TranslateCompletionEdit";
        // Copies the current state, since enabledHandler only runs on later changes.
        edit.IsEnabled = IsEnabled;
        edit.TabIndex = 0;
        CompletionPickerEditHost.Child = edit;
        lifetime.AddAction(() =>
        {
          edit.Settings.Value.Dispose();
        });
      });
    }

    [Bindable(true)]
    public RdEditableTextViewModel TextViewControlModel
    {
      get => (RdEditableTextViewModel)GetValue(TextViewControlModelProperty);
      set => SetValue(TextViewControlModelProperty, value);
    }
  }
}
