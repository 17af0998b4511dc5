namespace zaldaNia.Canvas.Input{using zaldaNia.Support.Annotations;public interface IHandleProvider{HandlePositions GetPositions(IInputModeContext inputModeContext);[NotNull]
IHandle GetHandle(IInputModeContext inputModeContext,HandlePositions position);}}
