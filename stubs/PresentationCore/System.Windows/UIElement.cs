// Stand-in for WPF's element of a user interface (PresentationCore; Mono has no WPF), for the tests' output only: the
// properties that hold an element load under Mono, and an element made here is a visual that draws nothing (a dependency
// object, whose equality Mono's WindowsBase doesn't write: tests that meet it take the WindowsBase stand-in); its
// keyboard and mouse events are there to be handled (no input comes), and its routed events reach the handlers added for
// them when raised (a handler's failure is the raiser's); with no layout pass, an element is arranged again as soon as it
// is told to be, and it is never drawn.
using System.Collections.Generic;

namespace System.Windows
{
  public class UIElement : Media.Visual, IInputElement
  {
    // Each default is given, as Mono's WindowsBase (beside most tests) gives none for a value type.
    public static readonly DependencyProperty FocusableProperty = DependencyProperty.Register("Focusable", typeof(bool), typeof(UIElement), new PropertyMetadata(false));

    public static readonly DependencyProperty IsEnabledProperty =
      DependencyProperty.Register("IsEnabled", typeof(bool), typeof(UIElement), new PropertyMetadata(true));

    public static readonly DependencyProperty VisibilityProperty = DependencyProperty.Register("Visibility", typeof(Visibility), typeof(UIElement), new PropertyMetadata(Visibility.Visible));

    public static readonly DependencyProperty AllowDropProperty = DependencyProperty.Register("AllowDrop", typeof(bool), typeof(UIElement), new PropertyMetadata(false));

    public static readonly DependencyProperty ClipToBoundsProperty = DependencyProperty.Register("ClipToBounds", typeof(bool), typeof(UIElement), new PropertyMetadata(false));

    public static readonly DependencyProperty IsKeyboardFocusedProperty = DependencyProperty.Register("IsKeyboardFocused", typeof(bool), typeof(UIElement), new PropertyMetadata(false));

    private readonly Dictionary<RoutedEvent, Delegate> myHandlers = new Dictionary<RoutedEvent, Delegate>();
    private readonly HashSet<RoutedEvent> myRaised = new HashSet<RoutedEvent>();

    /// <summary>A key is pressed over the element (the host's input; none comes here).</summary>
    public event Input.KeyEventHandler KeyDown;

    /// <summary>A key is let go over the element.</summary>
    public event Input.KeyEventHandler KeyUp;

    public void AddHandler(RoutedEvent routedEvent, Delegate handler) =>
      myHandlers[routedEvent] = Delegate.Combine(myHandlers.TryGetValue(routedEvent, out var handlers) ? handlers : null, handler);

    /// <summary>Adds the handler; a routed event is raised on one element here, so it is never handled before it comes.</summary>
    public void AddHandler(RoutedEvent routedEvent, Delegate handler, bool handledEventsToo) => AddHandler(routedEvent, handler);

    public void RemoveHandler(RoutedEvent routedEvent, Delegate handler)
    {
      if (myHandlers.TryGetValue(routedEvent, out var handlers))
        myHandlers[routedEvent] = Delegate.Remove(handlers, handler);
    }

    public void RaiseEvent(RoutedEventArgs e)
    {
      myRaised.Add(e.RoutedEvent);
      EventManager.InvokeClassHandlers(this, e);
      if (!myHandlers.TryGetValue(e.RoutedEvent, out var handlers) || handlers == null)
        return;
      try
      {
        handlers.DynamicInvoke(this, e);
      }
      catch (Reflection.TargetInvocationException exception) when (exception.InnerException != null)
      {
        Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
      }
    }

    /// <summary>The mouse's left button let go over the element (the host's input; none comes here).</summary>
    public event Input.MouseButtonEventHandler MouseLeftButtonUp;

    /// <summary>The mouse's right button pressed over the element (none comes here).</summary>
    public event Input.MouseButtonEventHandler MouseRightButtonDown;

    /// <summary>A mouse button pressed over the element, told before the element's own handling (none comes here).</summary>
    public event Input.MouseButtonEventHandler PreviewMouseDown;

    /// <summary>The mouse left the element (none comes here).</summary>
    public event Input.MouseEventHandler MouseLeave;

    /// <summary>The element lost the mouse it had captured (none is captured here).</summary>
    public event Input.MouseEventHandler LostMouseCapture;

    /// <summary>The element took the logical focus (no focus moves here).</summary>
    public event RoutedEventHandler GotFocus;

    /// <summary>The element lost the logical focus.</summary>
    public event RoutedEventHandler LostFocus;

    /// <summary>The element lost the keyboard's focus.</summary>
    public event Input.KeyboardFocusChangedEventHandler LostKeyboardFocus;

    /// <summary>A drag entered, left, moved over or was dropped on the element (no drag comes here).</summary>
    public event DragEventHandler DragEnter;

    public event DragEventHandler DragLeave;

    public event DragEventHandler DragOver;

    public event DragEventHandler Drop;

    public bool ClipToBounds
    {
      get => (bool) GetValue(ClipToBoundsProperty);
      set => SetValue(ClipToBoundsProperty, value);
    }

    /// <summary>Whether the element is drawn on whole pixels (nothing is drawn here).</summary>
    public bool SnapsToDevicePixels { get; set; }

    /// <summary>Whether the element can be hit by the mouse (none comes here).</summary>
    public bool IsHitTestVisible { get; set; } = true;

    public Media.Transform RenderTransform { get; set; } = Media.Transform.Identity;

    public bool AllowDrop
    {
      get => (bool) GetValue(AllowDropProperty);
      set => SetValue(AllowDropProperty, value);
    }

    /// <summary>Whether the element has the keyboard's focus (no focus moves here).</summary>
    public bool IsKeyboardFocused => (bool) GetValue(IsKeyboardFocusedProperty);

    /// <summary>Whether the element or one of its children has the keyboard's focus.</summary>
    public bool IsKeyboardFocusWithin => IsKeyboardFocused;

    public Visibility Visibility
    {
      get => (Visibility) GetValue(VisibilityProperty);
      set => SetValue(VisibilityProperty, value);
    }

    /// <summary>The commands the element runs, with their handlers.</summary>
    public Input.CommandBindingCollection CommandBindings { get; } = new Input.CommandBindingCollection();

    /// <summary>The gestures of input that run commands on the element.</summary>
    public Input.InputBindingCollection InputBindings { get; } = new Input.InputBindingCollection();

    public bool IsEnabled
    {
      get => (bool) GetValue(IsEnabledProperty);
      set => SetValue(IsEnabledProperty, value);
    }

    /// <summary>Whether the element can take the keyboard.</summary>
    public bool Focusable
    {
      get => (bool) GetValue(FocusableProperty);
      set => SetValue(FocusableProperty, value);
    }

    /// <summary>Whether the element is shown (a window while it is open).</summary>
    public bool IsVisible { get; protected internal set; }

    /// <summary>There is no layout pass here: the element is arranged again at once.</summary>
    public void InvalidateArrange() => ArrangeCore(new Rect());

    /// <summary>There is no layout pass here, and no size is asked of an element, so it is not measured again.</summary>
    public void InvalidateMeasure()
    {
    }

    /// <summary>The element draws nothing here, so it is not drawn again.</summary>
    public void InvalidateVisual()
    {
    }

    protected virtual void ArrangeCore(Rect finalRect)
    {
    }

    /// <summary>Places the element in the rectangle given (its parent's arranging of it).</summary>
    public void Arrange(Rect finalRect) => ArrangeCore(finalRect);

    /// <summary>Asks the element for the size it needs of the size given, which it then desires.</summary>
    public void Measure(Size availableSize) => DesiredSize = MeasureCore(availableSize);

    /// <summary>The size the element needs of the size given: none, unless it says otherwise.</summary>
    protected virtual Size MeasureCore(Size availableSize) => new Size();

    /// <summary>The size the element last asked for when measured.</summary>
    public Size DesiredSize { get; private set; }

    protected virtual void OnRender(Media.DrawingContext drawingContext)
    {
    }

    /// <summary>Whether the event was raised on the element.</summary>
    protected bool HasBeenRaised(RoutedEvent routedEvent) => myRaised.Contains(routedEvent);
  }
}
