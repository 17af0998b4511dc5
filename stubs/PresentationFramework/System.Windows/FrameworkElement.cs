// Stand-in for WPF's framework element (Mono has no WPF), for the tests' output only: members that name it (such as the
// theming's preparing of an element) load under Mono; an element (of the UI elements) that draws nothing, with its tag
// and context menu; it is loaded once its loaded event is raised.
using System.Collections.Generic;

namespace System.Windows
{
  public class FrameworkElement : UIElement
  {
    public static readonly RoutedEvent LoadedEvent =
      EventManager.RegisterRoutedEvent("Loaded", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(FrameworkElement));

    public object Tag { get; set; }

    public string Name { get; set; }

    /// <summary>The element of that name among the element and its logical descendants; null for none.</summary>
    public object FindName(string name)
    {
      var pending = new Stack<object>();
      pending.Push(this);
      while (pending.Count > 0)
      {
        object current = pending.Pop();
        if (current is FrameworkElement element && element.Name == name)
          return element;
        if (current is DependencyObject parent)
          foreach (object child in LogicalTreeHelper.GetChildren(parent))
            pending.Push(child);
      }
      return null;
    }

    public static readonly DependencyProperty CursorProperty = DependencyProperty.Register("Cursor", typeof(Input.Cursor), typeof(FrameworkElement));

    public static readonly DependencyProperty DefaultStyleKeyProperty = DependencyProperty.Register("DefaultStyleKey", typeof(object), typeof(FrameworkElement));

    public static readonly DependencyProperty FocusVisualStyleProperty = DependencyProperty.Register("FocusVisualStyle", typeof(Style), typeof(FrameworkElement));

    public static readonly DependencyProperty FlowDirectionProperty = DependencyProperty.Register("FlowDirection", typeof(FlowDirection), typeof(FrameworkElement),
      new PropertyMetadata(FlowDirection.LeftToRight));

    public static readonly DependencyProperty StyleProperty = DependencyProperty.Register("Style", typeof(Style), typeof(FrameworkElement));

    /// <summary>The resources that the element and its children are given.</summary>
    public ResourceDictionary Resources { get; set; } = new ResourceDictionary();

    public Input.Cursor Cursor
    {
      get => (Input.Cursor) GetValue(CursorProperty);
      set => SetValue(CursorProperty, value);
    }

    public Style Style
    {
      get => (Style) GetValue(StyleProperty);
      set => SetValue(StyleProperty, value);
    }

    public FlowDirection FlowDirection
    {
      get => (FlowDirection) GetValue(FlowDirectionProperty);
      set => SetValue(FlowDirectionProperty, value);
    }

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

    /// <summary>The width the element was laid out at: none, for no layout pass runs here.</summary>
    public double ActualWidth => 0;

    /// <summary>The height the element was laid out at: none, for no layout pass runs here.</summary>
    public double ActualHeight => 0;

    public HorizontalAlignment HorizontalAlignment { get; set; }

    public VerticalAlignment VerticalAlignment { get; set; }

    public double MinHeight { get; set; }

    public double MaxWidth { get; set; } = double.PositiveInfinity;

    public double MaxHeight { get; set; } = double.PositiveInfinity;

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

    /// <summary>The element's size changed (no layout pass runs here, so it does not).</summary>
    public event SizeChangedEventHandler SizeChanged;

    /// <summary>The element's context menu is about to open (no menu opens here).</summary>
    public event Controls.ContextMenuEventHandler ContextMenuOpening;

    private UIElement myTemplateRoot;
    private Dictionary<string, object> myTemplateElements;

    /// <summary>The element's template, where it has one (a control's).</summary>
    internal virtual FrameworkTemplate TemplateInternal => null;

    /// <summary>Makes the elements of the element's template, the first time, as its child, and tells the element; whether
    /// they were made now.</summary>
    public bool ApplyTemplate()
    {
      FrameworkElementFactory root = TemplateInternal?.VisualTree;
      if (myTemplateRoot != null || root == null)
        return false;
      myTemplateElements = new Dictionary<string, object>();
      myTemplateRoot = root.Create(this, myTemplateElements) as UIElement;
      AddVisualChild(myTemplateRoot);
      OnApplyTemplate();
      return true;
    }

    /// <summary>The root of the applied template is the element's child.</summary>
    protected override int VisualChildrenCount => myTemplateRoot != null ? 1 : 0;

    protected override Media.Visual GetVisualChild(int index) =>
      index == 0 && myTemplateRoot != null ? myTemplateRoot : throw new ArgumentOutOfRangeException(nameof(index));

    /// <summary>The element of the applied template of that name.</summary>
    protected DependencyObject GetTemplateChild(string childName) =>
      myTemplateElements != null && myTemplateElements.TryGetValue(childName, out object child) ? child as DependencyObject : null;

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
