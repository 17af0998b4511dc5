using System;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input {
  /// <summary>
  /// Provides the data an event handler needs to determine how an input event is to be interpreted.
  /// </summary>
  public class InputEventArgs {
    /// <summary>
    /// All fields are immutable after construction.
    /// </summary>
    private readonly IInputModeContext context;
    /// <summary>
    /// A null location means the event has no position, as when the shorter constructor is used.
    /// </summary>
    private readonly PointD? location;
    private readonly FeedbackType type;
    private readonly object tag;

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    /// <param name="type">See <see cref="Type">Type</see>.</param>
    /// <param name="location">See <see cref="Location">Location</see>.</param>
    /// <param name="context">See <see cref="Context">Context</see>.</param>
    /// <param name="tag">See <see cref="Tag"/>.</param>
    public InputEventArgs([CanBeNull] IInputModeContext context, FeedbackType type, PointD? location, [CanBeNull] object tag) {
      // Context and tag may each be null. No argument is validated.
      this.context = context;
      this.type = type;
      this.location = location;
      this.tag = tag;
    }

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    /// <param name="type">See <see cref="Type">Type</see>.</param>
    /// <param name="context">See <see cref="Context">Context</see>.</param>
    /// <param name="tag">See <see cref="Tag"/>.</param>
    public InputEventArgs([CanBeNull] IInputModeContext context, FeedbackType type, [CanBeNull] object tag) : this(context, type, null, tag) { }
    
    /// <summary>
    /// Gets the context if there is one, if not <code>null</code> is returned.
    /// </summary>
    [CanBeNull]
    public IInputModeContext Context {
      get { return context; }
    }

    /// <summary>
    /// Gets the location if there is one, if not <code>null</code> is returned.
    /// </summary>
    public PointD? Location {
      get { return location; }
    }
    
    /// <summary>
    /// Gets the type of the object to be interpreted.
    /// </summary>
    public FeedbackType Type {
      get { return type; }
    }

    /// <summary>
    /// Gets the tag if one is provided, if not <code>null</code> is returned.
    /// </summary>
    [CanBeNull]
    public object Tag {
      get { return tag; }
    }

    /// <summary>
    /// Defines in which phase of an action an input event occurs.
    /// </summary>
    public enum FeedbackType {
      /// <summary>
      /// Not yet defined.
      /// </summary>
      None = 0,
      /// <summary>
      /// Action has just started.
      /// </summary>
      ActionStarted = 1,
      /// <summary>
      /// Action is somewhere in the middle.
      /// </summary>
      IntermediateAction = 2,
      /// <summary>
      /// Action has just ended.
      /// </summary>
      ActionEnded = 3
    }
  }
}
