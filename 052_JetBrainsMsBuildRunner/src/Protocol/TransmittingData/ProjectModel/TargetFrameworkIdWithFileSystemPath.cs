/*
 * Serializable dictionary key that pairs a target framework id with a file system path and
 * compares both by value.
 */
using System;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.ProjectModel
{
  [Serializable]
  public class TargetFrameworkIdWithFileSystemPath
  {
    public string TargetFrameworkId { get; set; }
    public string FileSystemPath { get; set; }

    protected bool Equals(TargetFrameworkIdWithFileSystemPath other)
    {
      // string.Equals(a, b) compares ordinally and case-sensitively, and treats two nulls as
      // equal.
      return string.Equals(TargetFrameworkId, other.TargetFrameworkId) && string.Equals(FileSystemPath, other.FileSystemPath);
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // Requires an exact type match, so an instance of a derived class never equals a base
      // instance.
      if (obj.GetType() != GetType()) return false;
      return Equals((TargetFrameworkIdWithFileSystemPath) obj);
    }

    public override int GetHashCode()
    {
      unchecked
      {
        // A null part hashes as 0. Multiplying the first hash before the XOR keeps swapped values
        // from always colliding, and unchecked lets the multiplication wrap on overflow.
        return ((TargetFrameworkId != null ? TargetFrameworkId.GetHashCode() : 0) * 397) ^ (FileSystemPath != null ? FileSystemPath.GetHashCode() : 0);
      }
    }
  }
}
