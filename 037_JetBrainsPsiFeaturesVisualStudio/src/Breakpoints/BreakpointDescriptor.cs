/*
 * Holds a fixed snapshot of one breakpoint (file, kind, condition, enabled and break flags, tag
 * and document coordinates) plus a validity flag that can be cleared but never set again. Two
 * comparers decide when descriptors match. The full comparer requires the same runtime type and
 * every property equal, validity included. The tag comparer treats any two descriptors with equal
 * tags as the same, so a set keyed by it keeps at most one breakpoint per tag.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.DocumentModel;
using JetBrains.MelbeTra.Feature.Services.DebuggerVs;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Breakpoints
{
  internal class BreakpointDescriptor : IVsBreakpointDescriptor
  {
    public BreakpointDescriptor([NotNull] VirtualFileSystemPath location, VsBreakpointType type, string condition, bool enabled, bool breakWhenHit, [NotNull] string tag,
                                DocumentCoords coords)
    {
      // Every descriptor starts valid; only the IsValid setter can change that afterwards.
      myIsValid = true;

      Location = location;
      Type = type;

      Condition = condition;
      Enabled = enabled;
      BreakWhenHit = breakWhenHit;
      Tag = tag;
      DocCoords = coords;
    }

    public DocumentCoords DocCoords { get; private set; }

    private bool myIsValid;

    public bool IsValid
    {
      get { return myIsValid; }
      // Assignments can only clear the flag: true &= false gives false, while false &= true stays
      // false, so an invalidated descriptor stays invalid.
      set { myIsValid &= value; }
    }

    public VirtualFileSystemPath Location { get; private set; }
    public VsBreakpointType Type { get; private set; }

    public string Condition { get; private set; }
    public bool Enabled { get; private set; }
    public bool BreakWhenHit { get; private set; }
    public string Tag { get; private set; }
  }

  public sealed class BreakpointDescriptorFullComparer
  {
    public static IEqualityComparer<IVsBreakpointDescriptor> Instance
    {
      get { return ourInstance; }
    }

    private sealed class BreakpointDescriptorEqualityComparer : IEqualityComparer<IVsBreakpointDescriptor>
    {
      public bool Equals(IVsBreakpointDescriptor x, IVsBreakpointDescriptor y)
      {
        if (ReferenceEquals(x, y))
          return true;
        if (ReferenceEquals(x, null))
          return false;
        if (ReferenceEquals(y, null))
          return false;
        // Descriptors of different runtime types are never equal here, even when every property
        // matches.
        if (x.GetType() != y.GetType())
          return false;

        // Strings are compared ordinally, and two null conditions or tags count as equal, which
        // matches the 0 used for nulls in GetHashCode.
        return x.IsValid == y.IsValid &&
               x.DocCoords.Equals(y.DocCoords) &&
               Equals(x.Location, y.Location) &&
               x.Type == y.Type &&
               string.Equals(x.Condition, y.Condition) &&
               x.Enabled == y.Enabled &&
               x.BreakWhenHit == y.BreakWhenHit &&
               string.Equals(x.Tag, y.Tag);
      }

      public int GetHashCode(IVsBreakpointDescriptor obj)
      {
        // Unchecked lets the repeated multiply by 397 wrap around instead of throwing in a checked
        // build.
        unchecked
        {
          // With IsValid true the seed is 1, so the next step yields 397 ^ the coordinates' hash;
          // each later field is folded in the same way.
          var hashCode = obj.IsValid.GetHashCode();
          hashCode = (hashCode*397) ^ (obj.DocCoords.GetHashCode());
          hashCode = (hashCode*397) ^ (obj.Location != null ? obj.Location.GetHashCode() : 0);
          hashCode = (hashCode*397) ^ (int) obj.Type;
          hashCode = (hashCode*397) ^ (obj.Condition != null ? obj.Condition.GetHashCode() : 0);
          hashCode = (hashCode*397) ^ (obj.Enabled.GetHashCode());
          hashCode = (hashCode*397) ^ (obj.BreakWhenHit.GetHashCode());
          hashCode = (hashCode*397) ^ (obj.Tag != null ? obj.Tag.GetHashCode() : 0);
          return hashCode;
        }
      }
    }

    private static readonly IEqualityComparer<IVsBreakpointDescriptor> ourInstance = new BreakpointDescriptorEqualityComparer();
  }

  /// <summary>
  /// Equality rests on Tag alone, so descriptors differing in location, condition or validity still
  /// match when their tags are equal.
  /// </summary>
  public sealed class BreakpointDescriptorTagComparer : IEqualityComparer<IVsBreakpointDescriptor>
  {
    public static IEqualityComparer<IVsBreakpointDescriptor> Instance
    {
      get { return ourTagComparerInstance; }
    }

    public bool Equals(IVsBreakpointDescriptor x, IVsBreakpointDescriptor y)
    {
      if (ReferenceEquals(x, y))
        return true;
      if (ReferenceEquals(x, null))
        return false;
      if (ReferenceEquals(y, null))
        return false;

      return string.Equals(x.Tag, y.Tag);
    }

    public int GetHashCode(IVsBreakpointDescriptor obj)
    {
      // A null tag hashes to 0, consistent with Equals treating two null tags as equal.
      return obj.Tag == null ? 0 : obj.Tag.GetHashCode();
    }

    private static readonly IEqualityComparer<IVsBreakpointDescriptor> ourTagComparerInstance = new BreakpointDescriptorTagComparer();

  }
}
