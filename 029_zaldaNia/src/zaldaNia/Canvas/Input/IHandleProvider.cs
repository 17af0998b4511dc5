/*
 * Supplies the collection of handles for an input mode context; the result is marked not null.
 */
namespace zaldaNia.Canvas.Input
{
    using System.Collections.Generic;
    using zaldaNia.Support.Annotations;

    public interface IHandleProvider
    {
        [NotNull]
        ICollection<IHandle> GetHandles(IInputModeContext inputModeContext);
    }
}
