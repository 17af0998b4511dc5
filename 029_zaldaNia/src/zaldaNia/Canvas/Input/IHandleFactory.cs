/*
 * Reports a handle position for a context and builds a handle, marked not null, for a given
 * position.
 */
namespace zaldaNia.Canvas.Input
{
    using zaldaNia.Support.Annotations;

    public interface IHandleFactory
    {
        HandlePositions GetPosition(IInputModeContext inputModeContext);

        [NotNull]
        IHandle CreateHandle(IInputModeContext inputModeContext, HandlePositions position);
    }
}
