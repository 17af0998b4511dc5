/*
 * Lookup source for input modes that may also expose a canvas control and a parent input mode,
 * either of which can be null.
 */
namespace zaldaNia.Canvas.Input
{
    using zaldaNia.Support;
    using zaldaNia.Support.Annotations;

    public interface IInputModeContext : ILookupSource
    {
        [CanBeNull]
        CanvasControl CanvasControl { get; }

        [CanBeNull]
        IInputMode ParentInputMode { get; }
    }
}
