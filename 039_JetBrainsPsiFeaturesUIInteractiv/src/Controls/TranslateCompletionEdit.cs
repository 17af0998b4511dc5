/*
 * A WPF completion text box bound to a BeTextBox view model. It mirrors the model's text,
 * read-only and enabled state, and feeds completion items into a GotoByNameModel for the popup. It
 * also shows validation state as a border color, a tooltip and an icon adorner. When the
 * DataContext becomes a BeTextBox, SetProperties binds everything, and for editable boxes
 * GetSettings builds the completion settings and subscribes to validation changes. Border color
 * and validation need the template's "Border" part, so OnApplyTemplate applies them again once the
 * template exists, always calling SetColors before Validate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using JetBrains.Application;
using JetBrains.Application.Icons;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.UI.Controls.JetPopupMenu;
using JetBrains.Application.UI.Controls.JetPopupMenu.Detail;
using JetBrains.DataFlow;
using JetBrains.IDE.UI.Extensions;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.Util;
using Border = System.Windows.Controls.Border;
using IconLocalStub = JetBrains.IDE.UI.IconHostBase.IconLocalStub;
using Key = System.Windows.Input.Key;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Controls
{
  /// <summary>
  /// Wrapper for <see cref="CompletionEditWpf"/> control which is used for showing the translated text, allowing to select another variant of translation.
  /// </summary>
  class TranslateCompletionEdit : CompletionEditWpf
  {
    /// <summary>
    /// Adorners currently added to this control's adorner layer: SetAdorner removes them all before
    /// adding a new one, and SetColors hides them with opacity 0 while disabled.
    /// </summary>
    private readonly List<Adorner> myCurrentAdorners;
    private readonly SolidColorBrush myBackgroundBrush = Brushes.White;
    private readonly SolidColorBrush myTransparentBrush = Brushes.Transparent;
    /// <summary>
    /// Base border color chosen by SetColors from the enabled state; Validate reuses it for the
    /// Valid state, so SetColors must run before Validate.
    /// </summary>
    private Color myBorderColor;
    public bool ShowCompletion { get; set; }
    /// <summary>
    /// Set on every key press: false after Tab, true otherwise; while false, completion item
    /// updates do not refresh the popup list.
    /// </summary>
    private bool myShowCompletion;
    private ValidationResult myValidationResult;
    private readonly IThemedIconManager myIconManager;
    private bool myShowAdorners;

    /// <summary>
    /// The inverse of myShowAdorners; when true, the background turns transparent on losing focus
    /// and stays transparent initially.
    /// </summary>
    private bool myIsOpaque;

    public TranslateCompletionEdit(Lifetime lifetime, CompletionPickerEditComponents components, IThemedIconManager iconManager): base(components, lifetime)
    {
      myIconManager = iconManager;
      Name = "TranslateCompletionEdit";

      myShowCompletion = true;
      AcceptsTab = false; // we want to have completion popup if we want to unsubscribe completion or cancel the changes 
      AcceptsReturn = false; // these keys are not suitable here or can be used for validation but inconvenient
      
      PreviewKeyDown += (sender, args) =>
      {
        myShowCompletion = args.Key != Key.Tab;
      };

      myCurrentAdorners = new List<Adorner>();
      myBorderColor = Color.FromRgb(0, 0, 0);

      GotFocus += (sender, args) =>
      {
        Background = myBackgroundBrush;
      };

      LostFocus += (sender, args) =>
      {
        if(myIsOpaque) Background = myTransparentBrush;
      };
      
      // Binding happens only when the new DataContext is a BeTextBox; any other value leaves
      // earlier bindings in place.
      DataContextChanged += (o, d) =>
      {
        if (d.NewValue is BeTextBox completionViewModel)
        {
          SetProperties(completionViewModel, components.Environment.ShellLocks);
        }
      };
    }
    
    public void SetProperties(BeTextBox completionViewModel, IThreading locks)
    {
      if(completionViewModel == null) return;
      
      // The initial text is copied first so it shows at once; Bind then ties it to the view
      // model's text for myLifetime.
      Text.Value = completionViewModel.Text.Value;
      IsReadOnly = completionViewModel.Readonly.Value;
      
      Text.Bind(myLifetime, completionViewModel.Text);
      myShowAdorners = !completionViewModel.HandledByParent.Maybe.Value;
      myIsOpaque = !myShowAdorners;
      // Read-only boxes get no settings, so they get no completion list and no validation
      // subscription.
      if (!IsReadOnly)
      {
        Settings.Value = GetSettings(completionViewModel, locks);
      }

      completionViewModel.Enabled.Advise(myLifetime, e =>
      {
        IsEnabled = e;
      });
      
      // Colors are reset on every enabled change, but validation is reapplied only when enabling,
      // because SetColors just reset the border to its base color.
      IsEnabledChanged += (e, t) =>
      {
        var value = (bool)t.NewValue;
        SetColors(value);
        if (value) Validate(myShowAdorners);
      };
      ToolTip = null;
    }

    /// <summary>
    /// The "Border" template part exists only after the template is applied, so colors and
    /// validation are first applied here, and the whole text starts selected.
    /// </summary>
    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      FocusVisualStyle = null;
      SelectAll();
      SetColors(IsEnabled);
      
      if(IsEnabled) Validate(myShowAdorners);
    }

    void SetColors(bool isEnabled)
    {
      foreach (var adorner in myCurrentAdorners)
      {
        adorner.Opacity = isEnabled ? 1 : 0;
        
      }

      // Adorner opacity is updated even without a template, but the foreground and border need the
      // Border part.
      if(!(GetTemplateChild("Border") is Border border)) return;

      // Enabled and read-only gives gray (128,128,128), enabled and editable gives black, and
      // disabled sets null.
      Foreground = isEnabled
        ? IsReadOnly
          ? new SolidColorBrush(Color.FromRgb(128, 128, 128))
          : new SolidColorBrush(Color.FromRgb(0, 0, 0))
        : null;
      
      myBorderColor = isEnabled ? Color.FromArgb(255, 90, 90, 90) : Color.FromArgb(255, 125, 125, 125);
      border.BorderBrush = new SolidColorBrush(myBorderColor);
    }

    public CompletionPickerSettings GetSettings(BeTextBox completionViewModel, IThreading locks)
    {
      var settings = new CompletionPickerSettings();

      var completion = new GotoByNameModel(myLifetime);
      // Each change rebuilds the popup items on the shell lock thread, reading the collection's
      // current Value when the queued action runs rather than the value passed in e.
      completionViewModel.CompletionItems.Advise(myLifetime, e =>
      {
        if(myLifetime.IsTerminated) return;
        
        //this mechanism allows not to show completion list in some cases,
        //for example, key tab is pressed
        if(myShowCompletion == false) return;
        locks.ExecuteOrQueue(myLifetime, "FilterText::Change", () =>
        {
          completion.Items.Clear();
          completion.Items.AddRange(
            completionViewModel.CompletionItems.Value.Select(item =>
            {
              // Only IconLocalStub icons yield an IconId; any other icon gives a menu item without
              // one.
              var icon = item.LeftIcon as IconLocalStub;
              var iconId = icon?.IconId;

              var richText = item.LeftText.Content.Value.ToRichText();

              var md = new SimpleMenuItem(richText, iconId);

              // A right-hand icon becomes the tail glyph only when right text is also present.
              if (item.RightText.Maybe.HasValue) // short cut text
              {
                md.ShortcutText = item.RightText.Value.Content.Value.ToRichText();

                if (item.RightIcon.HasValue())
                {
                  md.TailGlyph = (item.RightIcon.Value as IconLocalStub)?.IconId;
                }
              }

              return new JetPopupMenuItem(item.TranslatedText, md);
            }));
        });
      });
      
      Background = !myIsOpaque ? myBackgroundBrush : myTransparentBrush;

      var validationResult = completionViewModel.ValidationResult;
      myValidationResult = validationResult.Maybe.ValueOrDefault;
      // Each validation change calls Next(), which ends the previous icon subscription, so only
      // the current result's icon changes call SetAdorner.
      var iconLifetimes = new SequentialLifetimes(myLifetime);

      validationResult.Change.Advise(myLifetime, e =>
      {
        myValidationResult = e;
        if (myShowAdorners)
        {
          myValidationResult.Icon.Change.Advise(iconLifetimes.Next(), v => { SetAdorner(myShowAdorners); });
        }
        Validate(myShowAdorners);
      });
      
      settings.CompletionModel.Value = completion;

      return settings;
    }

    /// <summary>
    /// Colors the border by validation state and sets the tooltip, then passes value on to
    /// SetAdorner; it does nothing without a template Border or a validation result.
    /// </summary>
    void Validate(bool value)
    {
      if (!(GetTemplateChild("Border") is Border border)) return;
      
      if (myValidationResult is null) return;
            
      var message = myValidationResult.ResultMessage;
      ToolTip = !message.IsNullOrEmpty() ? message : null;
      border.Margin = new Thickness(0);
      
      // Error gives red, Warning amber and Valid the base color from SetColors; any other state
      // throws.
      switch (myValidationResult.State)
      {
        case ValidationStates.Error:
          border.BorderBrush = new SolidColorBrush(Color.FromRgb(255, 0, 0));
          break;
        case ValidationStates.Warning:
          border.BorderBrush = new SolidColorBrush(Color.FromRgb(255, 202, 1));
          break;
        case ValidationStates.Valid:
          border.BorderBrush = new SolidColorBrush(myBorderColor);
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
      
      SetAdorner(value);
    }

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
      base.OnPreviewKeyDown(e);

      // With no settings or no selected completion item (SelectedIndex below 0), Tab and Return
      // are marked unhandled so they pass on to other handlers.
      if (Settings.Value == null || Settings.Value.CompletionModel.Value.SelectedIndex.Value < 0)
      {
        if (e.Key == Key.Tab || e.Key == Key.Return)
          e.Handled = false;
      }
    }

    private void SetAdorner(bool showAdorners)
    {
      // When adorners are off, existing adorners are left as they are.
      if(!showAdorners) return;
      
      foreach (var adorner in myCurrentAdorners)
      {
        AdornerLayer.GetAdornerLayer(this).Remove(adorner);
      }
      myCurrentAdorners.Clear();

      // The old adorners are already cleared, so a result without an IconLocalStub icon that has
      // an IconId leaves none shown.
      if (!myValidationResult.Icon.HasValue()) return;
      if (!(myValidationResult.Icon.Value is IconLocalStub icon)) return;
      if (icon.IconId == null) return;

      var imageAdorner = new ImageAdorner(this, myIconManager.GetRawApi().GetIconImageSource(icon.IconId));

      myCurrentAdorners.Add(imageAdorner);

      AdornerLayer.GetAdornerLayer(this).Add(imageAdorner);
    }
  }
}
