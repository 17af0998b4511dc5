/*
 * Turns each filter of a filtered history into a toggle button that carries its filter object, and
 * exposes these buttons as a collection for the panel's markup.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.UI
{
  public class LocalHistoryFilterButton : ToggleButton
  {
    public static readonly DependencyProperty FilterProperty;

    public LocalHistoryFilterButton(ILocalHistoryFilterByItemType filter)
    {
      this.SetValue(FilterProperty, filter);
    }

    public ILocalHistoryFilterByItemType Filter
    {
      get { return (ILocalHistoryFilterByItemType) this.GetValue(FilterProperty); }
      set { this.SetValue(FilterProperty, value); }
    }

    /// <summary>
    /// Registers Filter as a dependency property and points the default style key at this type. As
    /// a result WPF looks up a style defined for LocalHistoryFilterButton rather than the plain
    /// ToggleButton style.
    /// </summary>
    static LocalHistoryFilterButton()
    {
      FilterProperty = DependencyProperty.Register("Filter", typeof(ILocalHistoryFilterByItemType), typeof(LocalHistoryFilterButton));

      DefaultStyleKeyProperty.OverrideMetadata(typeof(LocalHistoryFilterButton), new FrameworkPropertyMetadata(typeof(LocalHistoryFilterButton)));
    }
  }

  public partial class LocalHistoryFilterPanel : UserControl
  {
    public LocalHistoryFilterPanel(IFilteredHistory filteredHistory)
    {
      // Filled before InitializeComponent, so the collection already holds one button per filter
      // when the markup loads.
      Filters = new ObservableCollection<LocalHistoryFilterButton>(filteredHistory.Filters.Select(a => new LocalHistoryFilterButton(a)));
      InitializeComponent();
    }

    public ObservableCollection<LocalHistoryFilterButton> Filters { get; private set; }
  }
}
