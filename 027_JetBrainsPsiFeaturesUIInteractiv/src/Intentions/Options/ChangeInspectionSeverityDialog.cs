/*
 * A code-built WPF dialog that asks for an inspection's severity, with one radio button per
 * severity in a fixed order under a settable title. The caller sets the title, the starting
 * Severity and which of Error, Suggestion and Hint may be chosen, shows the dialog, and then reads
 * Severity. All buttons share one group, so checking one unchecks the rest. OK sets DialogResult
 * to true, and the Cancel button is the window's cancel button. When the lifetime ends, the window
 * closes if it is still showing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;
using JetBrains.Application.Settings.UserInterface;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Daemon;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Intentions.Options
{
  /// <summary>
  /// Asks the user for an inspection's severity: one choice per severity under the inspection's title, those the
  /// inspection can't take disabled; OK closes it with true. The dialog closes when its lifetime ends.
  /// </summary>
  public class ChangeInspectionSeverityDialog : Window
  {
    /// <summary>
    /// This table fixes both the order of the choices on screen and their labels. myChoices is
    /// built from it, so each severity listed here gets exactly one radio button.
    /// </summary>
    private static readonly KeyValuePair<Severity, string>[] ourSeverities =
    {
      new KeyValuePair<Severity, string>(Severity.ERROR, "Error"),
      new KeyValuePair<Severity, string>(Severity.WARNING, "Warning"),
      new KeyValuePair<Severity, string>(Severity.SUGGESTION, "Suggestion"),
      new KeyValuePair<Severity, string>(Severity.HINT, "Hint"),
      new KeyValuePair<Severity, string>(Severity.DO_NOT_SHOW, "Do not show")
    };

    /// <summary>
    /// Maps each severity to its button, so Severity and the CanBe properties reach a choice
    /// without searching the panel.
    /// </summary>
    private readonly Dictionary<Severity, RadioButton> myChoices;
    private readonly TextBlock myTitle = new TextBlock {Margin = new Thickness(0, 0, 0, 6)};

    public ChangeInspectionSeverityDialog(Lifetime lifetime)
    {
      Title = "Inspection Severity";
      SizeToContent = SizeToContent.WidthAndHeight;
      ResizeMode = ResizeMode.NoResize;
      ShowInTaskbar = false;
      WindowStartupLocation = WindowStartupLocation.CenterOwner;

      // ToDictionary throws on a duplicate key, so the table must not list a severity twice.
      myChoices = ourSeverities.ToDictionary(pair => pair.Key, pair => new RadioButton {Content = pair.Value, GroupName = "Severity", Margin = new Thickness(2)});

      var ok = new Button {Content = "OK", IsDefault = true, MinWidth = 75, Margin = new Thickness(4)};
      // Setting DialogResult on a window opened with ShowDialog closes it and returns true to the
      // caller.
      ok.Click += (sender, args) => DialogResult = true;
      var buttons = new StackPanel {Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right};
      buttons.Children.Add(ok);
      buttons.Children.Add(new Button {Content = "Cancel", IsCancel = true, MinWidth = 75, Margin = new Thickness(4)});

      var content = new StackPanel {Margin = new Thickness(10)};
      content.Children.Add(myTitle);
      foreach (var pair in ourSeverities)
        content.Children.Add(myChoices[pair.Key]);
      content.Children.Add(buttons);
      Content = content;

      // The check skips Close when the window is hidden or already closed, for example when the
      // lifetime ends after the user has dismissed the dialog.
      lifetime.OnTermination(() =>
      {
        if (IsVisible)
          Close();
      });
    }

    /// <summary>The severity chosen; set, its choice is made.</summary>
    public Severity Severity
    {
      // IsChecked is a nullable bool, hence the == true. With nothing checked, FirstOrDefault
      // gives a default pair, so the result is default(Severity), not null.
      get => myChoices.FirstOrDefault(pair => pair.Value.IsChecked == true).Key;
      set
      {
        // A severity missing from the table is ignored, and the current choice stays as it is.
        if (myChoices.TryGetValue(value, out var choice))
          choice.IsChecked = true;
      }
    }

    public string SeverityOptionsTitle
    {
      get => myTitle.Text;
      set => myTitle.Text = value;
    }

    public bool CanBeError
    {
      // Disabling a choice does not uncheck it. Warning and Do not show have no such property, so
      // they always stay enabled.
      get => myChoices[Severity.ERROR].IsEnabled;
      set => myChoices[Severity.ERROR].IsEnabled = value;
    }

    public bool CanBeSuggestion
    {
      get => myChoices[Severity.SUGGESTION].IsEnabled;
      set => myChoices[Severity.SUGGESTION].IsEnabled = value;
    }

    public bool CanBeHint
    {
      get => myChoices[Severity.HINT].IsEnabled;
      set => myChoices[Severity.HINT].IsEnabled = value;
    }

    /// <summary>The settings layer to save the severity in; null for the file's own settings.</summary>
    [CanBeNull] public SettingsLayerChoice SelectedSettingsLayer { get; set; }

    /// <summary>A settings layer offered to save the severity in.</summary>
    public sealed class SettingsLayerChoice
    {
      public SettingsLayerChoice([NotNull] UserFriendlySettingsLayer model)
      {
        Model = model;
      }

      [NotNull] public UserFriendlySettingsLayer Model { get; }
    }
  }
}
