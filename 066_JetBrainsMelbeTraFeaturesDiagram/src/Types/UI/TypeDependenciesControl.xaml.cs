namespace JetBrains.MelbeTra.Features.Diagramming.Types.UI
{
  using System.Windows.Controls;
  using System.Windows.Controls.Primitives;
  using System.Windows.Media;
  using JetBrains.Util.Logging;

  /// <summary> Interaction logic for TypeDependenciesControl.xaml.</summary>
  public partial class TypeDependenciesControl
  {
    /// <summary> The _component toggle button. </summary>
    private ToggleButton myComponentToggleButton;

    /// <summary> The _hierarchic toggle button. </summary>
    private ToggleButton myHierarchicToggleButton;

    /// <summary> The type dependencies diagram wrapper. </summary>
    private readonly TypeDependenciesDiagramWrapper myTypeDependenciesDiagramWrapper;

    /// <summary> The current layouting. </summary>
    private Layouting myCurrentLayouting;

    /// <summary> Initializes a new instance of the <see cref="TypeDependenciesControl"/> class.</summary>
    /// <param name="typeDependenciesDiagramWrapper">The type dependencies diagram wrapper.</param>
    public TypeDependenciesControl(TypeDependenciesDiagramWrapper typeDependenciesDiagramWrapper)
    {
      // The Loaded handlers read this wrapper for the theme and the layouter guess, so it must be
      // set before any of them runs.
      myTypeDependenciesDiagramWrapper = typeDependenciesDiagramWrapper;
      this.InitializeComponent();
    }

    /// <summary> Gets or sets the current layouting. </summary>
    public Layouting CurrentLayouting
    {
      get
      {
        return myCurrentLayouting;
      }

      set
      {
        myCurrentLayouting = value;
        // The buttons live in the control template and are captured only in their Loaded handlers.
        // Until then the value is just stored, and those handlers apply it as IsChecked.
        if (myComponentToggleButton != null && myHierarchicToggleButton != null)
        {
          // Disabling the checked button stops the user from unchecking it, so one button always
          // stays checked. Setting IsChecked to true here raises Checked, which re-enters this
          // setter and calls LayoutersSelectionChanged. Because the button is already checked,
          // that nested pass raises nothing more. Values other than Component or Hierarchic leave
          // the buttons as they are.
          if (value == Layouting.Component)
          {
            myComponentToggleButton.IsChecked = true;
            myComponentToggleButton.IsEnabled = false;
            myHierarchicToggleButton.IsChecked = false;
            myHierarchicToggleButton.IsEnabled = true;
          }
          else if (value == Layouting.Hierarchic)
          {
            myComponentToggleButton.IsChecked = false;
            myComponentToggleButton.IsEnabled = true;
            myHierarchicToggleButton.IsChecked = true;
            myHierarchicToggleButton.IsEnabled = false;
          }
        }
      }
    }

    /// <summary>Gets the grid.</summary>
    internal Grid Grid { get; private set; }

    /// <summary>Gets Canvas.</summary>
    internal Grid Canvas { get; private set; }

    /// <summary> The Current time block _ on loaded. </summary>
    /// <param name="sender"> The sender. </param>
    /// <param name="e"> The e. </param>
    private void CurrentTimeBlock_OnLoaded(object sender, System.Windows.RoutedEventArgs e)
    {
      // Loaded can fire again when the control re-enters the visual tree, and each time the shown
      // time is refreshed.
      Logger.CatchSilent(() =>
        {
          var textBlock = e.Source as TextBlock;
          if (textBlock != null)
          {
            textBlock.Text = string.Format("Time created: {0}", System.DateTime.Now.ToShortTimeString());
            // The text colour follows the theme so the stamp stays readable on dark backgrounds.
            textBlock.Foreground = myTypeDependenciesDiagramWrapper.IsDarkTheme ? Brushes.White : Brushes.Black;
          }
        });
    }

    /// <summary> The Grid _ on loaded. </summary>
    /// <param name="sender"> The sender. </param>
    /// <param name="e"> The e. </param>
    private void Grid_OnLoaded(object sender, System.Windows.RoutedEventArgs e)
    {
      Logger.CatchSilent(
        () =>
          {
            this.Grid = e.Source as Grid;
            // The layouter guess runs only once the toolbar grid from the template exists.
            myTypeDependenciesDiagramWrapper.GuessSelectedLayouter();
          });
    }

    /// <summary> The Canvas _ on loaded. </summary>
    /// <param name="sender"> The sender. </param>
    /// <param name="e"> The e. </param>
    private void Canvas_OnLoaded(object sender, System.Windows.RoutedEventArgs e)
    {
      Canvas = e.Source as Grid;
    }

    /// <summary> The Component layout toggle _ on loaded. </summary>
    /// <param name="sender"> The sender. </param>
    /// <param name="e"> The e. </param>
    private void ComponentLayoutToggle_OnLoaded(object sender, System.Windows.RoutedEventArgs e)
    {
      Logger.CatchSilent(
        () =>
          {
            var toggleButton = e.Source as ToggleButton;
            if (toggleButton != null)
            {
              myComponentToggleButton = toggleButton;
              // This applies a layout chosen before the template loaded. The checked button is
              // also disabled so it cannot be unchecked.
              myComponentToggleButton.IsChecked = myCurrentLayouting == Layouting.Component;
              myComponentToggleButton.IsEnabled = myCurrentLayouting != Layouting.Component;
            }
          });
    }

    /// <summary> The Hierarchic layout toggle _ on loaded. </summary>
    /// <param name="sender"> The sender. </param>
    /// <param name="e"> The e. </param>
    private void HierarchicLayoutToggle_OnLoaded(object sender, System.Windows.RoutedEventArgs e)
    {
      Logger.CatchSilent(
        () =>
          {
            var toggleButton = e.Source as ToggleButton;
            if (toggleButton != null)
            {
              myHierarchicToggleButton = toggleButton;
              myHierarchicToggleButton.IsChecked = myCurrentLayouting == Layouting.Hierarchic;
              myHierarchicToggleButton.IsEnabled = myCurrentLayouting != Layouting.Hierarchic;
            }
          });
    }

    /// <summary> The Component layout toggle _ on checked. </summary>
    /// <param name="sender"> The sender. </param>
    /// <param name="e"> The e.  </param>
    private void ComponentLayoutToggle_OnChecked(object sender, System.Windows.RoutedEventArgs e)
    {
      Logger.CatchSilent(
        () =>
          {
            var s = e.Source as ToggleButton;
            if (s != null)
            {
              // Both toggles share this handler and are told apart by name. Any name other than
              // "ComponentLayoutToggle" maps to Hierarchic, so renaming that button in XAML
              // silently switches its meaning.
              this.CurrentLayouting = s.Name == "ComponentLayoutToggle" ? Layouting.Component : Layouting.Hierarchic;
              myTypeDependenciesDiagramWrapper.LayoutersSelectionChanged();
            }
          });
    }
  }
}
