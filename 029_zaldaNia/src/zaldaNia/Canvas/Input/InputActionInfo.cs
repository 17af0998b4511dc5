/*
 * Bundles an input-mode context, an action phase, an optional point and an arbitrary tag into one
 * immutable record. All four fields are set once in the constructor and are only exposed through
 * getters.
 */
namespace zaldaNia.Canvas.Input {
  public class InputActionInfo {
    private readonly InputModeContext2 context;
    private readonly System.Nullable<zaldaNia.Canvas.Geometry.Structs.PointD> location;
    private readonly InputActionInfo.InputActionType type;
    private readonly object tag;
    public InputActionInfo([zaldaNia.Support.Annotations.CanBeNull] InputModeContext2 context, InputActionInfo.InputActionType type, System.Nullable<zaldaNia.Canvas.Geometry.Structs.PointD> location, [zaldaNia.Support.Annotations.CanBeNull] object tag) {
      this.context = context;
      this.type = type;
      this.location = location;
      this.tag = tag;
    }

    /// <summary>
    /// Overload for actions that have no position. It chains to the main constructor with an empty
    /// nullable, so Location.HasValue is false.
    /// </summary>
    public InputActionInfo([zaldaNia.Support.Annotations.CanBeNull] InputModeContext2 context, InputActionInfo.InputActionType type, [zaldaNia.Support.Annotations.CanBeNull] object tag) : this(context, type, default(System.Nullable<zaldaNia.Canvas.Geometry.Structs.PointD>), tag) {
    }

    [zaldaNia.Support.Annotations.CanBeNull]
    public InputModeContext2 Context {
      get {
        return this.context;
      }
    }

    /// <summary>
    /// None is the enum's zero value, so default(InputActionType) and an unset field of this type
    /// both read as None.
    /// </summary>
    public enum InputActionType {
      None, 
      ActionStarted, 
      IntermediateAction, 
      ActionEnded, 
    }

    public System.Nullable<zaldaNia.Canvas.Geometry.Structs.PointD> Location {
      get {
        return this.location;
      }
    }

    public InputActionInfo.InputActionType Type {
      get {
        return this.type;
      }
    }

    [zaldaNia.Support.Annotations.CanBeNull]
    public object Tag {
      get {
        return this.tag;
      }
    }
  }
}
