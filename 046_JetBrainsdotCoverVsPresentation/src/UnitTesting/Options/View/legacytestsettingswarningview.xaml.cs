/*
 * WPF code-behind marked as the view for LegacyTestSettingsWarningViewModel. It only loads its
 * XAML markup through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.Options.ViewModel;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.Options.View;

/// <summary>
/// Interaction logic for LegacyTestSettingsWarningView.xaml
/// </summary>
[View]
public partial class LegacyTestSettingsWarningView : UserControl, IView<LegacyTestSettingsWarningViewModel>
{
  public LegacyTestSettingsWarningView()
  {
    InitializeComponent();
  }
}
