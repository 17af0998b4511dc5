using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// Solution-wide analysis: a submodel of the solution model (member "solutionAnalysisModel"). No file of
  /// this part names its members, so it is bound with the solution and carries nothing of its own.
  /// </summary>
  public class SolutionAnalysisModel : RdBindableBase
  {
    public static SolutionAnalysisModel Read(SerializationCtx ctx, UnsafeReader reader) => new SolutionAnalysisModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, SolutionAnalysisModel value)
    {
    }
  }
}
