/*
 * A completion-picker text edit bound to an RdEditableTextViewModel. SetProperties copies the
 * initial text, binds Text to the model and builds picker settings whose completion model is
 * refilled whenever the model's completion list changes. The same step records the model's
 * validation result and subscribes to later ones. Validate shows each result as a tooltip, a
 * border colour and, for errors and warnings, an icon adorner. OnApplyTemplate needs the Border,
 * LabelText and QuickSearchImage template parts, hides the last two, and applies colours that
 * track IsEnabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Icons;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.UI.Controls.JetPopupMenu;
using JetBrains.Application.UI.Controls.JetPopupMenu.Detail;
using JetBrains.DataFlow;
using JetBrains.IDE.UI;
using JetBrains.IDE.UI.Extensions;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.UIInteractive.Core.CompletionPicker;
using CompletionPickerSettings = JetBrains.PsiFeatures.UIInteractive.Core.Controls.CompletionPickerSettings;
using JetBrains.Rider.Model.Refactorings;
using JetBrains.Rider.Model.UIAutomation;
using System.Windows;
using System.Windows.Media;
using JetBrains.MelbeTra.Resources.Shell;
using Key = System.Windows.Input.Key;
using ValidationStates = JetBrains.Rider.Model.Refactorings.ValidationStates;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls
{
  internal class TranslateCompletionEdit : CompletionPickerEditWpf
  {
    private readonly ImageSource myError;
    private readonly ImageSource myWarning;
    /// <summary>
    /// Holds the adorners currently on the adorner layer, so Validate can remove them and SetColors
    /// can hide them when the edit is disabled.
    /// </summary>
    private readonly List<Adorner> myCurrentAdorners;
    /// <summary>
    /// The last validation result seen while enabled, replayed when the template is applied.
    /// </summary>
    private string myValidationMessage;
    private ValidationStates myValidationStates;
    public TranslateCompletionEdit(CompletionPickerEditComponents components, Lifetime lifetime) : base(components, lifetime)
    {
      var themedIconManager = Shell.Instance.GetComponent<Application.Icons.IThemedIconManager>();
      myError =
        themedIconManager.GetIcon<Application.UI.Icons.CommonThemedIcons.CommonThemedIcons.Error>().CurrentImageSource;
      myWarning =
        themedIconManager.GetIcon<Application.UI.Icons.CommonThemedIcons.CommonThemedIcons.Warning>().CurrentImageSource;
      // With AcceptsTab off and the Tab override below clearing Handled, Tab is not consumed by
      // the edit.
      AcceptsTab = false;
      myCurrentAdorners = new List<Adorner>();
    }
    
    public void SetProperties([CanBeNull] RdEditableTextViewModel completionViewModel)
    {
      if (completionViewModel == null)
        return;
      Text.Value = completionViewModel.InitialText;
      Text.Bind(myLifetime, completionViewModel.Text);
      // GetSettings also records the current validation result, so calling this before the
      // template is applied lets OnApplyTemplate show that result.
      Settings.Value = GetSettings(completionViewModel);
      ToolTip = null;
      GotFocus += (e, t) => SelectAll();
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      FocusVisualStyle = null;
      var border = GetTemplateChild("Border") as Border;
      var textBlock = GetTemplateChild("LabelText") as TextBlock;
      var image = GetTemplateChild("QuickSearchImage") as System.Windows.Controls.Image;
      if (image == null || border == null || textBlock == null)
        return;
      Validate(myValidationStates, myValidationMessage);
      SetColors(border, IsEnabled);
      // SetColors overwrites the border brush, so when the edit is enabled the validation colour
      // is reapplied after it; a disabled edit keeps the grey border.
      if (IsEnabled)
        Validate(myValidationStates, myValidationMessage);
      // The label and search image from the template stay in the layout but are not shown.
      textBlock.Opacity = 0;
      image.Visibility = Visibility.Hidden;
      IsEnabledChanged += (e, t) =>
      {
        var isEnabled = (bool) t.NewValue;
        SetColors(border, isEnabled);
      };
    }

    private void SetColors(Border border, bool isEnabled)
    {
      // Enabled means 0.4 border opacity, black border and text, white background and visible
      // adorners. Disabled means 0.2 opacity, a black border at alpha 125, Foreground and
      // Background set to null, and adorners at opacity 0.
      border.Opacity = isEnabled ? 0.4 : 0.2;
      Foreground = isEnabled ? new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0)) : null;
      border.BorderBrush = isEnabled ? new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0)) : new SolidColorBrush(System.Windows.Media.Color.FromArgb(125, 0, 0, 0));
      Background = isEnabled ? new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255)) : null;
      foreach (var adorner in myCurrentAdorners)
        adorner.Opacity = isEnabled ? 1 : 0;
    }
    
    [NotNull]
    private CompletionPickerSettings GetSettings(RdEditableTextViewModel completionViewModel)
    {
      var completionPickerSettings = new CompletionPickerSettings();
      var iconHost = Shell.Instance.GetComponent<IconHostBase>();
      var completion = new GotoByNameModel(myLifetime);
      completion.AutoselectFirstItem.Value = true;
      // Executing a completion item closes the list.
      CompletionListExecuteSelectedItem.Advise(myLifetime,
        (OutEventArgs<bool> args) => IsCompletionListVisible.Value = false);
      completionViewModel.CompletionList.Change.Advise(myLifetime,
        e =>
        {
          // Changes after the lifetime ends are dropped; otherwise the list is rebuilt through
          // ExecuteOrQueue under the same lifetime.
          if (myLifetime.IsTerminated) return;
          Shell.Instance.GetComponent<IShellLocks>().ExecuteOrQueue(myLifetime, "FilterText::Change",
            () =>
            {
              completion.Items.Clear();
              // Each model item becomes a JetPopupMenuItem built from its Label, showing its
              // TranslatedText with the icon converted by the icon host.
              completion.Items.AddRange(completionViewModel.CompletionList.Value.Items.Select(item =>
                new JetPopupMenuItem(item.Label,
                  new SimpleMenuItem(item.TranslatedText, iconHost.UnTransform(item.Icon), null))));
            });
        });
      myValidationMessage = completionViewModel.ValidationResult.Value.ResultMessage;
      myValidationStates = completionViewModel.ValidationResult.Value.State;
      completionViewModel.ValidationResult.Change.Advise(myLifetime, e =>
      {
        // Results that arrive while the edit is disabled are dropped rather than stored, so it
        // keeps showing the last state seen while enabled.
        if(!IsEnabled)
          return;
        myValidationMessage = e.ResultMessage;
        myValidationStates = e.State;
        Validate(myValidationStates, myValidationMessage);
      });
      completionPickerSettings.CompletionModel.Value = completion;
      return completionPickerSettings;
    }

    private void Validate(ValidationStates validationStates, string validationMessage)
    {
      var border = GetTemplateChild("Border") as Border;
      // Without the Border template part nothing is shown, not even the tooltip.
      if (border == null)
        return;
      ToolTip = validationMessage;
      // Old adorners are removed first, so each call leaves at most one icon.
      foreach (var adorner in myCurrentAdorners)
      {
        AdornerLayer.GetAdornerLayer(this).Remove(adorner);
      }

      myCurrentAdorners.Clear();
      switch (validationStates)
      {
        case ValidationStates.validationError:
          border.BorderBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 0, 0));
          var adornerErr = new ImageAdorner(this, myError);
          myCurrentAdorners.Add(adornerErr);
          AdornerLayer.GetAdornerLayer(this).Add(adornerErr);
          return;
        case ValidationStates.validationWarning:
          // A warning uses an amber border (255, 202, 1). A passed result restores black with no
          // icon, and an unknown state throws.
          border.BorderBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 202, 1));
          var adornerWarn = new ImageAdorner(this, myWarning);
          myCurrentAdorners.Add(adornerWarn);
          AdornerLayer.GetAdornerLayer(this).Add(adornerWarn);
          return;
        case ValidationStates.validationPassed:
          border.BorderBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));
          return;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
      base.OnPreviewKeyDown(e);
      if (e.Key == Key.Tab)
      {
        // Clears any handling done by the base, so the Tab key event stays unhandled for further
        // routing.
        e.Handled = false;
      }
    }
  }
}
