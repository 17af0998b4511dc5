/*
 * Holds a snapshot of Visual Studio breakpoint information; every property except IsValid is set
 * only once, in the constructor. The second constructor merges two sources: validity, type,
 * condition, enabled state, tag and break-when-hit come from the descriptor d, while location,
 * function offsets, language, hit count, filter and message come from t.
 */
using System;
using JetBrains.Annotations;
using JetBrains.DocumentModel;
using JetBrains.MelbeTra.Feature.Services.DebuggerVs;
using JetBrains.Util;
using JetBrains.Util.dataStructures.TypedIntrinsics;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Breakpoints {
  public class CachedVsBreakpoint : IVsBreakpointInformation {
    /// <summary>
    /// The only property that can change after construction.
    /// </summary>
    public bool IsValid { get; set; }
    public VsBreakpointType Type { get; }
    public VsBreakpointLocationType LocationType { get; }
    public string FunctionName { get; }
    public int FunctionLineOffset { get; }
    public int FunctionColumnOffset { get; }
    public VirtualFileSystemPath Location { get; }
    public Int32<DocLine> FileLine { get; }
    public Int32<DocColumn> FileColumn { get; }
    public VsBreakpointConditionType ConditionType { get; }
    public string Condition { get; }
    public string Language { get; }
    public VsHitCountType HitCountType { get; }
    public int HitCountTarget { get; }
    public bool Enabled { get; }
    public string Tag { get; }
    /// <summary>
    /// Built anew on every read from FileLine and FileColumn rather than stored.
    /// </summary>
    public DocumentCoords DocCoords { get { return new DocumentCoords(FileLine, FileColumn); } }
    public bool BreakWhenHit { get; }
    public string FilterBy { get; }
    public string Message { get; }

    /// <summary>
    /// The file parameter is stored as Location.
    /// </summary>
    public CachedVsBreakpoint(bool isValid, VsBreakpointType type, VsBreakpointLocationType locationType, string functionName, int functionLineOffset, int functionColumnOffset, VirtualFileSystemPath file, Int32<DocLine> fileLine, Int32<DocColumn> fileColumn,
      VsBreakpointConditionType conditionType, string condition, string language, VsHitCountType hitCountType, int hitCountTarget, bool enabled, string tag, bool breakWhenHit, string filterBy, string message) {
      IsValid = isValid;
      Type = type;
      LocationType = locationType;
      FunctionName = functionName;
      FunctionLineOffset = functionLineOffset;
      FunctionColumnOffset = functionColumnOffset;
      Location = file;
      FileLine = fileLine;
      FileColumn = fileColumn;
      ConditionType = conditionType;
      Condition = condition;
      Language = language;
      HitCountType = hitCountType;
      HitCountTarget = hitCountTarget;
      Enabled = enabled;
      Tag = tag;
      BreakWhenHit = breakWhenHit;
      FilterBy = filterBy;
      Message = message;
    }

    /// <summary>
    /// t is marked NotNull, and d is read for six values, so d must not be null either.
    /// </summary>
    public CachedVsBreakpoint([NotNull] IVsBreakpointInformation t, IVsBreakpointDescriptor d) : this(d.IsValid, d.Type, t.LocationType, t.FunctionName, t.FunctionLineOffset, t.FunctionColumnOffset, t.Location, t.FileLine, t.FileColumn, t.ConditionType, d.Condition, t.Language, t.HitCountType, t.HitCountTarget, d.Enabled, d.Tag, d.BreakWhenHit, t.FilterBy, t.Message) {
    }
  }
}
