using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;

namespace zaldaNia.Canvas.Input
{
  /// <summary>
  /// The input mode that lets the user drag a rectangle over the canvas with the left mouse button.
  /// When the button is released, <see cref="MarqueeSelected"/> is raised; the rectangle is then
  /// <see cref="GetSelectionRectangle"/> and the modifier keys held at the release are
  /// <see cref="LastModifierState"/>.
  /// </summary>
  public class MarqueeSelectionInputMode : StateMachineInputMode
  {
    private PointD startLocation;
    private PointD currentLocation;
    private ICanvasObject marqueeObject;

    /// <summary>
    /// The modifier keys that were held when the last marquee was released.
    /// </summary>
    public static ModifierKeys LastModifierState { get; private set; }

    /// <summary>
    /// Occurs when the user has released the marquee.
    /// </summary>
    public event EventHandler MarqueeSelected;

    /// <summary>
    /// Gets or sets the provider of the canvas group that the marquee is drawn in.
    /// </summary>
    public ICanvasObjectGroupProvider<IInputMode> CanvasGroupProvider { get; set; }

    /// <summary>
    /// The rectangle between the point where the marquee was started and where it is now, in world coordinates.
    /// </summary>
    public RectD GetSelectionRectangle()
    {
      return new RectD(Math.Min(startLocation.X, currentLocation.X), Math.Min(startLocation.Y, currentLocation.Y),
                       Math.Abs(currentLocation.X - startLocation.X), Math.Abs(currentLocation.Y - startLocation.Y));
    }

    protected override void ConfigureMachine(StateMachine machine, State startState, State canceledState,
                                             State stoppedState, State finishedState)
    {
      base.ConfigureMachine(machine, startState, canceledState, stoppedState, finishedState);
      State pressed = Machine.CreateState();
      State dragging = Machine.CreateState();
      Machine.AddTransition(Machine.StartState, pressed, MouseRecognizers.MouseLeftPressed.Filter, Press);
      // The drag spans a marquee only when no other mode (moving an item, a handle) has taken the input.
      Machine.AddTransition(pressed, dragging, (source, args) => MouseRecognizers.MouseDragged.Filter(source, args) && CanStop(), Begin);
      Machine.AddTransition(pressed, Machine.StartState, MouseRecognizers.MouseDragged.Filter);
      Machine.AddTransition(pressed, Machine.StartState, MouseRecognizers.MouseLeftReleased.Filter);
      Machine.AddTransition(pressed, Machine.StartState, CancelEventRecognizer);
      Machine.AddTransition(dragging, dragging, MouseRecognizers.MouseDragged.Filter, Drag);
      Machine.AddTransition(dragging, Machine.StartState, MouseRecognizers.MouseLeftReleased.Filter, Release);
      Machine.AddTransition(dragging, Machine.StartState, CancelEventRecognizer, CleanUp);
    }

    private void Press(Transition transition)
    {
      startLocation = currentLocation = LastMouse2DEventArgs.Location;
    }

    private void Begin(Transition transition)
    {
      // The marquee takes the input from the modes of lower priority while it is dragged.
      RequestOwnership();
      currentLocation = LastMouse2DEventArgs.Location;
      if (Canvas != null && CanvasGroupProvider != null)
      {
        marqueeObject = Canvas.Add(new MarqueePaintable(this), CanvasGroupProvider.GetCanvasObjectGroup(Canvas, this));
      }
      Invalidate();
    }

    private void Drag(Transition transition)
    {
      currentLocation = LastMouse2DEventArgs.Location;
      Invalidate();
    }

    private void Release(Transition transition)
    {
      currentLocation = LastMouse2DEventArgs.Location;
      LastModifierState = LastMouse2DEventArgs.ModifierState;
      CleanUp(transition);
      var handler = MarqueeSelected;
      if (handler != null)
      {
        handler(this, EventArgs.Empty);
      }
    }

    private void CleanUp(Transition transition)
    {
      if (marqueeObject != null)
      {
        marqueeObject.Remove();
        marqueeObject = null;
      }
      ReleaseOwnership();
      Invalidate();
    }

    private sealed class MarqueePaintable : IPaintable
    {
      private static readonly Brush Fill = new SolidColorBrush(Color.FromArgb(0x30, 0x33, 0x66, 0xCC));
      private static readonly Pen Outline = new Pen(Brushes.SteelBlue, 1);
      private readonly MarqueeSelectionInputMode mode;

      public MarqueePaintable(MarqueeSelectionInputMode mode)
      {
        this.mode = mode;
      }

      public void Paint(DrawingContext g, IPaintContext ctx)
      {
        RectD r = mode.GetSelectionRectangle();
        g.DrawRectangle(Fill, Outline, new Rect(r.X, r.Y, r.Width, r.Height));
      }
    }
  }
}
