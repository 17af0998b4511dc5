/*
 * Supplies all handles for an input-mode context as one collection, which is annotated as never
 * null.
 */
namespace zaldaNia.Canvas.Input{using System;using System.Collections.Generic;using zaldaNia.Support;using zaldaNia.Support.Annotations;
public interface IHandleSource{[NotNull]System.Collections.Generic.ICollection<IHandle> GetHandles(IInputModeContext inputModeContext);}}
