/*
 * Identifier and description types for peek sessions and peekable items. PeekSessionId and
 * PeekableItemId compare by value, so equal ids match as hash set or dictionary keys.
 * PeekableItemInfo is a mutable holder that pairs an item id with a display name and its
 * relationships.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace JetBrains.Platform.VisualStudio.Protocol.Common.PeekSessions
{
  public class PeekSessionId
  {
    public static PeekSessionId Invalid = new PeekSessionId(new Guid(), string.Empty);

    public Guid Id { get; private set; }
    /// <summary>
    /// RelationshipName is settable and feeds both Equals and GetHashCode. Changing it while the id
    /// is a key in a hash-based collection makes that entry unreachable.
    /// </summary>
    [NotNull] public string RelationshipName { get; set; }

    public PeekSessionId(Guid id, [NotNull] string relationshipName)
    {
      Id = id;
      RelationshipName = relationshipName;
    }

    protected bool Equals(PeekSessionId other)
    {
      return Id.Equals(other.Id) && RelationshipName == other.RelationshipName;
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // The exact type check means an instance never equals an instance of a derived class, even
      // when both fields match.
      if (obj.GetType() != GetType()) return false;
      return Equals((PeekSessionId) obj);
    }

    public override int GetHashCode()
    {
      unchecked
      {
        // unchecked lets the multiplication by 397 wrap on overflow instead of throwing. XOR then
        // mixes in the name's hash so both fields affect the result.
        return (Id.GetHashCode() * 397) ^ RelationshipName.GetHashCode();
      }
    }
  }

  public class PeekableItemId
  {
    /// <summary>
    /// Id is settable and is the only input to equality and hashing, so the rule for
    /// RelationshipName above applies here too.
    /// </summary>
    public Guid Id { get; set; }

    public PeekableItemId(Guid id)
    {
      Id = id;
    }

    protected bool Equals(PeekableItemId other)
    {
      return Id.Equals(other.Id);
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((PeekableItemId)obj);
    }

    public override int GetHashCode()
    {
      return (Id.GetHashCode());
    }
  }

  public class PeekableItemInfo
  {
    public PeekableItemId Id { get; set; }
    public string DisplayName { get; set; }
    public IEnumerable<PeekRelationship> Relationships { get; set; }
  }
}
