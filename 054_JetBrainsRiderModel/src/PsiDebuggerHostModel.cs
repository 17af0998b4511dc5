using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The debugger's host on the code model side: a submodel of the solution model (member "psiDebuggerHost").
  /// No file of this part names its members, so it is bound with the solution and carries nothing of its own.
  /// </summary>
  public class PsiDebuggerHostModel : RdBindableBase
  {
    public static PsiDebuggerHostModel Read(SerializationCtx ctx, UnsafeReader reader) => new PsiDebuggerHostModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, PsiDebuggerHostModel value)
    {
    }
  }
}
