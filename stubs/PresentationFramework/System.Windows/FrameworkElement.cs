// Stand-in for WPF's framework element (Mono has no WPF), for the tests' output only: members that name it (such as the
// theming's preparing of an element) load under Mono; an element (of the UI elements) that draws nothing, with its tag
// and context menu; it is loaded once its loaded event is raised.
namespace System.Windows
{
  public class FrameworkElement : UIElement
  {
    public static readonly RoutedEvent LoadedEvent =
      EventManager.RegisterRoutedEvent("Loaded", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(FrameworkElement));

    public object Tag { get; set; }

    public static readonly DependencyProperty CursorProperty = DependencyProperty.Register("Cursor", typeof(Input.Cursor), typeof(FrameworkElement));

    public static readonly DependencyProperty DefaultStyleKeyProperty = DependencyProperty.Register("DefaultStyleKey", typeof(object), typeof(FrameworkElement));

    public static readonly DependencyProperty FocusVisualStyleProperty = DependencyProperty.Register("FocusVisualStyle", typeof(Style), typeof(FrameworkElement));

    public static readonly DependencyProperty FlowDirectionProperty = DependencyProperty.Register("FlowDirection", typeof(FlowDirection), typeof(FrameworkElement));

    public static readonly DependencyProperty StyleProperty = DependencyProperty.Register("Style", typeof(Style), typeof(FrameworkElement));

    public static readonly DependencyProperty DataContextProperty =
      DependencyProperty.Register("DataContext", typeof(object), typeof(FrameworkElement));

    private object myDataContext;

    /// <summary>The object the element's bindings read (set on the element here; not inherited); a change is told.</summary>
    public object DataContext
    {
      get => myDataContext;
      set
      {
        var old = myDataContext;
        myDataContext = value;
        if (!Equals(old, value))
          DataContextChanged?.Invoke(this, new DependencyPropertyChangedEventArgs(DataContextProperty, old, value));
      }
    }

    public event DependencyPropertyChangedEventHandler DataContextChanged;

    /// <summary>Binds the element's property: the expression of the binding (no binding engine runs here).</summary>
    public Data.BindingExpressionBase SetBinding(DependencyProperty dp, Data.BindingBase binding) =>
      new Data.BindingExpressionBase(this, dp, binding);

    public Controls.ContextMenu ContextMenu { get; set; }

    public Thickness Margin { get; set; }

    public double MinWidth { get; set; }

    public double Width { get; set; }

    public double Height { get; set; }

    public HorizontalAlignment HorizontalAlignment { get; set; }

    /// <summary>The elements of the panel the element was added to.</summary>
    internal Controls.UIElementCollection OwnerCollection { get; set; }

    public bool IsLoaded => HasBeenRaised(LoadedEvent);

    private bool myInitializing;

    /// <summary>Starts the element's initialization (as the markup that makes it does).</summary>
    public virtual void BeginInit()
    {
      if (myInitializing)
        throw new InvalidOperationException("The element's initialization has begun already.");
      myInitializing = true;
    }

    /// <summary>Ends the element's initialization: it is initialized, and says so.</summary>
    public virtual void EndInit()
    {
      if (!myInitializing)
        throw new InvalidOperationException("The element's initialization has not begun.");
      myInitializing = false;
      IsInitialized = true;
      Initialized?.Invoke(this, EventArgs.Empty);
    }

    public bool IsInitialized { get; private set; }

    public event EventHandler Initialized;

    /// <summary>Called when the element's template is applied; a control that builds its parts from its template overrides it (029's canvas).</summary>
    public virtual void OnApplyTemplate()
    {
    }

    public event RoutedEventHandler Loaded
    {
      add => AddHandler(LoadedEvent, value);
      remove => RemoveHandler(LoadedEvent, value);
    }
  }
}
