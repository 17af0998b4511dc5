/*
 * Serializable type/value string pair with value equality. Two items are equal when both strings
 * match ordinally and both objects have the same runtime type. The hash uses the same two fields,
 * so items can serve as dictionary or set keys.
 */
using System;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.SolutionBuilder
{
  [Serializable]
  public class ProjectInputItem
  {
    public ProjectInputItem(string type, string value)
    {
      Type = type;
      Value = value;
    }

    public string Type { get; set; }

    public string Value { get; set; }

    public override string ToString()
    {
      return string.Format("Type: {0}, Value: {1}", Type, Value);
    }

    protected bool Equals(ProjectInputItem other)
    {
      return string.Equals(Type, other.Type) && string.Equals(Value, other.Value);
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj))
      {
        return false;
      }
      if (ReferenceEquals(this, obj))
      {
        return true;
      }
      // Comparing exact runtime types keeps equality symmetric between this class and any
      // subclass.
      if (obj.GetType() != GetType())
      {
        return false;
      }
      return Equals((ProjectInputItem) obj);
    }

    public override int GetHashCode()
    {
      unchecked
      {
        // Unchecked lets the multiply by 397 wrap instead of throwing, and a null field hashes as
        // 0.
        return ((Type != null ? Type.GetHashCode() : 0) * 397) ^ (Value != null ? Value.GetHashCode() : 0);
      }
    }
  }
}
