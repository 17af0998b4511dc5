namespace zaldaNia.Canvas.Input{using zaldaNia.Support.Annotations;public interface IHandle:IDragHandle{HandleTypes Type{get;}[NotNull]System.Windows.Input.Cursor Cursor{get;}}}
