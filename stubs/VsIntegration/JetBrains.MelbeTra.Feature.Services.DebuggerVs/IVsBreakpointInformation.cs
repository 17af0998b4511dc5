// Stand-in for the product's full information of one of Visual Studio's breakpoints: besides its description, where
// it stands in its function, its line and column (from 0), the kinds of its place, condition and hit count, its
// language, filter and trace message.
using JetBrains.DocumentModel;
using JetBrains.Util.dataStructures.TypedIntrinsics;

namespace JetBrains.MelbeTra.Feature.Services.DebuggerVs
{
  public interface IVsBreakpointInformation : IVsBreakpointDescriptor
  {
    VsBreakpointLocationType LocationType { get; }
    string FunctionName { get; }
    int FunctionLineOffset { get; }
    int FunctionColumnOffset { get; }
    Int32<DocLine> FileLine { get; }
    Int32<DocColumn> FileColumn { get; }
    VsBreakpointConditionType ConditionType { get; }
    string Language { get; }
    VsHitCountType HitCountType { get; }
    int HitCountTarget { get; }
    string FilterBy { get; }
    string Message { get; }
  }
}
