/*
 * Pairs a host parameters factory group with an argument factory and compares pairs by value. Two
 * groups are equal when both factories report equality through their own Equals, and the hash
 * combines both factory hashes.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Profiler.Factories;

namespace JetBrains.dotCover.StandaloneRunner.History.Impl
{
  public sealed class ProfileGroup : IEquatable<ProfileGroup>
  {
    [NotNull]
    public readonly IArgumentFactory ArgumentFactory;

    [NotNull]
    public readonly IHostParametersFactoryGroup HostParametersFactoryGroup;

    public ProfileGroup([NotNull] IHostParametersFactoryGroup hostParametersFactoryGroup, [NotNull] IArgumentFactory argumentFactory)
    {
      // Rejecting null here is what lets Equals and GetHashCode dereference both fields without
      // checks.
      if (hostParametersFactoryGroup == null) throw new ArgumentNullException("hostParametersFactoryGroup");
      if (argumentFactory == null) throw new ArgumentNullException("argumentFactory");
      
      HostParametersFactoryGroup = hostParametersFactoryGroup;      
      ArgumentFactory = argumentFactory;      
    }

    public bool Equals(ProfileGroup other)
    {
      if (ReferenceEquals(null, other))
      {
        return false;
      }
      // Reference identity is tried first as a shortcut, and value comparison of both factories
      // follows.
      return ReferenceEquals(this, other) || (other.HostParametersFactoryGroup.Equals(HostParametersFactoryGroup) && other.ArgumentFactory.Equals(ArgumentFactory));
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // The class is sealed, so this exact type check accepts every ProfileGroup and rejects every
      // other type.
      if (obj.GetType() != typeof (ProfileGroup)) return false;
      return Equals((ProfileGroup) obj);
    }

    public override int GetHashCode()
    {
      // Example: an argument factory hash of 1 and a host group hash of 2 give (1*397)^2 = 399. In
      // an unchecked context the product wraps on overflow instead of throwing.
      return (ArgumentFactory.GetHashCode()*397) ^ (HostParametersFactoryGroup.GetHashCode());
    }
  }
}
