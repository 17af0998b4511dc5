/*
 * Read-only description of a covered entity: a kind, an optional name and a plural flag, all set
 * once through the constructor and left unchanged afterwards.
 */
using JetBrains.Annotations;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ReverseCoverage.CoveringTestsViewer {
  public class CoveredEntityInfo {
    public CoveredEntityInfo(string kind, [CanBeNull] string name = null, bool isPlural = false) {
      Kind = kind;
      Name = name;
      IsPlural = isPlural;
    }

    public string Kind { get; private set; }

    [CanBeNull]
    public string Name { get; private set; }

    public bool IsPlural { get; private set; }
  }
}
