/*
 * Settings key type whose identity is its Id string: two instances compare equal when their Ids
 * are equal, and equal Ids give equal hash codes.
 */
using JetBrains.Annotations;
using JetBrains.Util.Reflection;

namespace JetBrains.TestFramework.Components.Settings
{
  public class Foo : IFoo
  {
    public Foo([NotNull] string id)
    {
      Id = id;
    }

    [NotNull]
    public string Id { get; set; }

    public bool Equals(Foo other)
    {
      // Compares Ids with static object.Equals, so two null Ids also count as equal.
      if (other == null) return false;
      if (ReferenceEquals(this, other)) return true;
      return Equals(other.Id, Id);
    }

    public override bool Equals(object obj)
    {
      if (obj == null) return false;
      if (ReferenceEquals(this, obj)) return true;
      // An exact type check, so an instance of a subclass is never equal to a Foo.
      if (obj.GetType() != typeof(Foo)) return false;
      return Equals((Foo)obj);
    }

    public override int GetHashCode()
    {
      // Keeps hashing consistent with Equals when Id is null.
      if (Id == null) return 0;
      return Id.GetHashCode();
    }
  }
}
