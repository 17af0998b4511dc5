// Stand-in for the IDE integration's wrapper of a breakpoint of Visual Studio's automation model: its place (lines and
// columns from 1), condition, hit count, state, children (one per bound location), and its deletion. Its kinds are
// the automation model's enumerations as numbers.
using System.Collections.Generic;

namespace JetBrains.VsIntegration.Shell.EnvDte
{
  public interface IEnvDteBreakpoint
  {
    string Name { get; }
    int Type { get; }
    int LocationType { get; }
    string FunctionName { get; }
    int FunctionLineOffset { get; }
    int FunctionColumnOffset { get; }
    string File { get; }
    int FileLine { get; }
    int FileColumn { get; }
    int ConditionType { get; }
    string Condition { get; }
    string Language { get; }
    int HitCountType { get; }
    int HitCountTarget { get; }
    bool Enabled { get; set; }
    string Tag { get; set; }
    int CurrentHits { get; }
    string Program { get; }
    string Process { get; }
    bool BreakWhenHit { get; set; }
    string Message { get; set; }
    string Macro { get; }
    string FilterBy { get; }
    IEnumerable<IEnvDteBreakpoint> Children { get; }
    void Delete();
  }
}
