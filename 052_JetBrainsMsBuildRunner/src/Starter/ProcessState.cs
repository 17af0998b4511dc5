/*
 * Exit flag shared between the factory's process handlers and the executor. A null message keeps
 * any message recorded earlier, so exit-code text from the error stream survives the later Exited
 * call.
 */
using JetBrains.DataFlow;

namespace JetBrains.MsBuildRunner.Starter
{
  public class ProcessState
  {
    public ProcessState(Lifetime lifetime)
    {
      HasExitedProperty = new Property<bool>(lifetime, "HasExitedProperty");
    }

    public Property<bool> HasExitedProperty { get; private set; }
    public string ExitMessage { get; private set; }

    public void MarkStateAsExited(string message)
    {
      if (message != null)
      {
        ExitMessage = message;
      }

      HasExitedProperty.Value = true;
    }
  }
}
