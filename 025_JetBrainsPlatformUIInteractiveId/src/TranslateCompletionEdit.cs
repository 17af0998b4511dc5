/*
 * Provides a completion text box driven by a BeTextBox model that arrives as the DataContext.
 * SetProperties binds text, caret, font, camel-hump matching and read-only state. The first time
 * the model is editable, GetSettings builds the completion settings. Those settings rebuild the
 * popup items whenever the model's completion items change, and they turn validation results into
 * adorner icons and validation styling. Focus switches the background between white and
 * transparent, and a Tab press suppresses completion refreshes until another key is pressed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using JetBrains.Application.Icons;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.UI.Controls.JetPopupMenu;
using JetBrains.Application.UI.Controls.JetPopupMenu.Detail;
using JetBrains.Application.UI.Controls.PickerDialog;
using JetBrains.DataFlow;
using JetBrains.IDE.UI;
using JetBrains.IDE.UI.Extensions;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Platform.UIInteractive.Ide.Controls.Utils;
using JetBrains.Rider.Model.UIAutomation;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  public class TranslateCompletionEdit : CompletionEditWpf
  {
    /// <summary>
    /// Holds the adorner last returned by ControlUtils.SetAdorner, and is passed back on each call
    /// so the previous adorner can be replaced.
    /// </summary>
    private Adorner myCurrentAdorner;
    public bool ShowCompletion { get; set; }
    private readonly SolidColorBrush myBackgroundBrush = Brushes.White;
    private readonly SolidColorBrush myTransparentBrush = Brushes.Transparent;

    /// <summary>
    /// Cleared by a Tab key press and set again by any other key. While it is false, changes to the
    /// completion items do not rebuild the popup list.
    /// </summary>
    private bool myShowCompletion;
    private readonly IThemedIconManager myIconManager;
    /// <summary>
    /// Adorners are shown unless HandledByParent is set on the model. myIsOpaque is set to the
    /// inverse, so a parent-handled box turns transparent when it loses focus.
    /// </summary>
    private bool myShowAdorners;
    private bool myIsOpaque;
    private ValidationStyle myType;

    public TranslateCompletionEdit(Lifetime lifetime, CompletionPickerEditComponents components,
      IThemedIconManager iconManager) : base(components, lifetime)
    {
      myIconManager = iconManager;
      Name = "TranslateCompletionEdit";
      myShowCompletion = true;

      AcceptsTab = false;
      AcceptsReturn = false;

      PreviewKeyDown += (sender, args) => { myShowCompletion = args.Key != Key.Tab; };
      GotFocus += (sender, args) => { this.Background = myBackgroundBrush; };
      LostFocus += (sender, args) => { if (myIsOpaque) this.Background = myTransparentBrush; };

      // Only a BeTextBox DataContext configures the control, and any other value is ignored.
      DataContextChanged += (o, d) =>
      {
        (d.NewValue as BeTextBox)?.Let(x => SetProperties(x, components.Environment.ShellLocks));
      };
    }

    public void SetProperties(BeTextBox completionViewModel, IShellLocks locks)
    {
      if (completionViewModel == null) return;

      // An unset model text becomes an empty string before the two-way binding is made.
      Text.Value = completionViewModel.Text.Maybe.ValueOrDefault ?? "";
      Text.Bind(myLifetime, completionViewModel.Text);

      if (completionViewModel.Settings.Monospace.Value)
      {
        FontFamily = myComponents.FontsManager.DefaultCodeFont.Value.AvalonFont.FontFamily;
      }

      myUseCamelHumps = completionViewModel.Settings.UseCamelHumps.Value;

      myShowAdorners = !completionViewModel.HandledByParent.Maybe.ValueOrDefault;
      myType = completionViewModel.ValidationStyle.Value;
      completionViewModel.Settings.Readonly.Advise(myLifetime, v =>
      {
        IsReadOnly = v;

        Focusable = !v;

        // Completion settings are built once, the first time the model reports itself editable, so
        // a box that stays read-only never gets a completion model.
        if (!v && Settings.Value == null)
          Settings.Value = GetSettings(completionViewModel, locks);
      });

      myIsOpaque = !myShowAdorners;

      CaretPosition.Bind(myLifetime, completionViewModel.Caret);
      SelectionLength = completionViewModel.SelectionLength.Value;

      // Enabling or disabling the control adds or removes the adorner, using the model's current
      // validation icon.
      IsEnabledChanged += (e, t) =>
      {
        var v = (bool) t.NewValue;
        myCurrentAdorner = ControlUtils.SetAdorner(myShowAdorners && v, this,
          completionViewModel.ValidationResult.Value.Icon.Maybe.ValueOrDefault, myIconManager, myCurrentAdorner);
      };
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      FocusVisualStyle = null;
      // Whole text is selected when the template applies, and the adorner is set to match the
      // enabled state and current validation icon.
      SelectAll();

      (DataContext as BeTextBox)?.Let(completionViewModel =>
      {
        myCurrentAdorner = ControlUtils.SetAdorner(myShowAdorners && this.IsEnabled, this,
          completionViewModel.ValidationResult.Value.Icon.Maybe.ValueOrDefault, myIconManager, myCurrentAdorner);
      });
    }

    public CompletionFrontendPickerSettings GetSettings(BeTextBox completionViewModel, IShellLocks locks)
    {
      var settings = new CompletionFrontendPickerSettings(myLifetime);
      var completion = new GotoByNameModel(myLifetime);
      completionViewModel.CompletionItems.Advise(myLifetime,
        e =>
        {
          if (!myLifetime.IsAlive) return;
          if (!myShowCompletion) return;

          // The item list is rebuilt from the model's full current CompletionItems rather than
          // from the change event, through the shell locks and bounded by the control's lifetime.
          locks.ExecuteOrQueue(myLifetime, "FilterText::Change", () =>
          {
            completion.Items.Clear();

            completion.Items.AddRange(completionViewModel.CompletionItems.Value.Select(item =>
            {
              // A left icon that is not an IconLocalStub yields a null icon id, so the menu item
              // shows no icon.
              var iconid = item.LeftIcon as IconHostBase.IconLocalStub;
              var iconId = iconid?.IconId;
              var rich = item.LeftText.Text.Value.ToRichText();
              var label = new SimpleMenuItem(rich, iconId);
              // A right icon is only used when right text exists, and it becomes the tail glyph
              // next to the shortcut text.
              if (item.RightText.Maybe.HasValue)
              {
                label.ShortcutText = item.RightText.Value.Text.Value.ToRichText();
                if (item.RightIcon.HasValue())
                  label.TailGlyph = (item.RightIcon.Value as IconHostBase.IconLocalStub)?.IconId;
              }

              var descriptor = new IMenuItemDescriptor[]
              {
                label
              };
              var jetPopupMenuItem = new JetPopupMenuItem(item.TranslatedText,
                descriptor);
              return jetPopupMenuItem;
            }));
          });
        });


      completionViewModel.Settings.Readonly.Advise(myLifetime,
        v => { IsReadOnly = v; });

      // The background starts transparent for parent-handled boxes and white otherwise.
      Background = myIsOpaque ? myTransparentBrush : myBackgroundBrush;

      // Each validation result carrying an icon starts a new lifetime here, which ends the
      // subscription to the previous result's icon changes. As a result, only the latest result's
      // icon can update the adorner.
      var sequentialLifetime = new SequentialLifetimes(myLifetime);
      completionViewModel.ValidationResult.Change.Advise(myLifetime, e =>
      {
        if (!myLifetime.IsAlive) return;

        if (myShowAdorners)
        {
          if (e.Icon.Maybe.HasValue)
          {
            var icon = e.Icon.Value;
            myCurrentAdorner =
              ControlUtils.SetAdorner(myShowAdorners, this, icon, myIconManager, myCurrentAdorner);
            e.Icon.Change.Advise(sequentialLifetime.Next(),
              v => myCurrentAdorner = ControlUtils.SetAdorner(myShowAdorners, this, v, myIconManager, myCurrentAdorner));
          }
        }

        // Validation styling is applied for every result, even when adorners are off.
        ControlUtils.Validate(this, e, myType);
      });

      if (!completionViewModel.IsBound) completionViewModel.BindToLocalProtocol(myLifetime, locks);

      // Fired after the validation subscription exists, so a result produced for the current text
      // reaches the handler above.
      completionViewModel.Revalidate.Fire();

      settings.CompletionModel.Value = completion;

      return settings;
    }

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
      base.OnPreviewKeyDown(e);

      // With no completion item selected (no settings, no model, or index -1), Tab and Return are
      // marked unhandled after the base handler runs, so they pass on to other handlers instead of
      // being consumed.
      if ((Settings.Value?.CompletionModel.Value?.SelectedIndex.Value ?? -1) < 0)
      {
        if (e.Key == Key.Tab || e.Key == Key.Return)
        {
          e.Handled = false;
        }
      }
    }

  }
}
