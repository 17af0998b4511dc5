namespace JetBrains.PsiFeatures.VisualStudio.Core
{
  /// <summary>
  /// The source of the debugger's stack frame changes that the value hints follow; while a data tip
  /// evaluates, its changes of the frame are to be ignored.
  /// </summary>
  public interface IEventProvider
  {
    void BeginIgnoreStackFrameChangedEvents();

    void EndIgnoreStackFrameChangedEvents();
  }
}
