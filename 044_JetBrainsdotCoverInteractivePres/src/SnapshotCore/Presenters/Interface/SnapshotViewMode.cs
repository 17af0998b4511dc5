/*
 * A data-contract value type for a snapshot view mode whose identity is its name alone. Two
 * separate instances with the same name compare equal through ==, != and Equals, and both
 * operators handle null on either side.
 */
using System.Runtime.Serialization;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface
{
  [DataContract]
  public class SnapshotViewMode
  {
    /// <summary>
    /// The name is the only serialized member, so a mode round-trips by its name.
    /// </summary>
    [DataMember] private readonly string myName;

    public SnapshotViewMode(string name)
    {
      myName = name;
    }

    public string Name => myName;

    private static bool AreEqual(SnapshotViewMode m1, SnapshotViewMode m2)
    {
      if (ReferenceEquals(m1, null))
        return ReferenceEquals(m2, null);

      if (ReferenceEquals(m2, null))
        return false;

      return m1.myName == m2.myName;
    }

    public static bool operator ==(SnapshotViewMode m1, SnapshotViewMode m2)
    {
      return AreEqual(m1, m2);
    }

    public static bool operator !=(SnapshotViewMode m1, SnapshotViewMode m2)
    {
      return !AreEqual(m1, m2);
    }

    public sealed override bool Equals(object obj)
    {
      if (ReferenceEquals(this, obj))
        return true;

      var mode = obj as SnapshotViewMode;

      // This uses the overloaded ==, which goes through AreEqual; a non-null mode yields false
      // there because the second argument is null.
      if (mode == null)
        return false;

      return myName == mode.myName;
    }

    public sealed override int GetHashCode()
    {
      return myName.GetHashCode();
    }
  }
}
