using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// An error that solution-wide analysis found. No file of this part names its fields, so it carries none.
  /// </summary>
  public class SolutionAnalysisError : IEquatable<SolutionAnalysisError>, IPrintable
  {
    public static SolutionAnalysisError Read(SerializationCtx ctx, UnsafeReader reader) => new SolutionAnalysisError();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, SolutionAnalysisError value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("SolutionAnalysisError ()");

    public override string ToString() => "SolutionAnalysisError ()";

    public bool Equals(SolutionAnalysisError other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as SolutionAnalysisError);

    public override int GetHashCode() => 0;
  }
}
