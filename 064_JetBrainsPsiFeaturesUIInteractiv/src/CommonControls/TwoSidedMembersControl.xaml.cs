/*
 * Code-behind for a user control whose only state is ItemsSource, a sequence of
 * RdListViewModelElement items exposed as a bindable dependency property.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows;
using JetBrains.Rider.Model.Refactorings;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls
{
  /// <summary>
  /// Interaction logic for TwoSidedMembersControl.xaml
  /// </summary>
  public partial class TwoSidedMembersControl : UserControl
  {
    /// <summary>
    /// Defaults to null and registers no change callback, so setting it runs no code in this class.
    /// </summary>
    public static readonly DependencyProperty ItemsSourceProperty =
      DependencyProperty.Register("ItemsSource", typeof(IEnumerable<RdListViewModelElement>),
        typeof(TwoSidedMembersControl), new PropertyMetadata(null));

    public TwoSidedMembersControl()
    {
      InitializeComponent();
    }

    [Bindable(true)]
    public IEnumerable<RdListViewModelElement> ItemsSource
    {
      get => (IEnumerable<RdListViewModelElement>)GetValue(ItemsSourceProperty);
      set => SetValue(ItemsSourceProperty, value);
    }
  }
}
