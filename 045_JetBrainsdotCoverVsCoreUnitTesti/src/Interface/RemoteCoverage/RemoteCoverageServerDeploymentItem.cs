/*
 * Pairs a required local source directory with an optional remote storage path relative to the
 * server, and gives the pair value equality and a "source;remote" text form. ToString writes that
 * form and Parse reads it back. The TypeConverter and the ValueSerializer declared on the class
 * both call only these two methods, so any stored or converted value round-trips through the same
 * format.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Util;
using JetBrains.Util.Reflection;
using System.ComponentModel;
using System.Windows.Markup;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.Interface.RemoteCoverage
{
  [Serializable]
  [TypeConverter(typeof(RemoteCoverageServerDeploymentItemConverter))]
  [ValueSerializer(typeof(RemoteCoverageServerDeploymentItemSerializer))]
  public class RemoteCoverageServerDeploymentItem : IEquatable<RemoteCoverageServerDeploymentItem>
  {
    [NotNull]
    public FileSystemPath SourceDirectoryPath { get; set; }

    [CanBeNull]
    public RelativePath RemoteStorageDirectoryPath { get; set; }

    public bool Equals(RemoteCoverageServerDeploymentItem other)
    {
      if (other == null)
        return false;

      if (ReferenceEquals(this, other))
        return true;

      // The static object.Equals call treats two null remote paths as equal, which a direct call
      // on a null property could not do.
      return
        SourceDirectoryPath.Equals(other.SourceDirectoryPath) &&
        Equals(RemoteStorageDirectoryPath, other.RemoteStorageDirectoryPath);
    }

    public override bool Equals(object obj)
    {
      if (obj == null)
        return false;

      if (ReferenceEquals(this, obj))
        return true;

      // The exact type check means a subclass instance never equals a base instance, so equality
      // stays symmetric.
      if (obj.GetType() != typeof(RemoteCoverageServerDeploymentItem))
        return false;

      return Equals((RemoteCoverageServerDeploymentItem) obj);
    }

    public override int GetHashCode()
    {
      unchecked
      {
        // A null remote path contributes 0, matching Equals, which treats two nulls as equal.
        return (SourceDirectoryPath.GetHashCode()*397) ^ (RemoteStorageDirectoryPath != null ? RemoteStorageDirectoryPath.GetHashCode() : 0);
      }
    }

    public override string ToString()
    {
      // With no remote path the text ends in a bare separator, for example "C:\src;", and Parse
      // turns the empty second part back into null.
      return $"{SourceDirectoryPath};{RemoteStorageDirectoryPath ?? string.Empty}";
    }

    public static RemoteCoverageServerDeploymentItem Parse([NotNull] string text)
    {
      // The text must contain at least one ';', or items[1] throws IndexOutOfRangeException; parts
      // after the second are ignored. "C:\src;bin" gives source C:\src and remote bin.
      var items = text.Split(';');
      var sourceDirectoryPath = FileSystemPath.Parse(items[0], FileSystemPathInternStrategy.DontIntern);

      var remoteStorageDirectoryPath = !string.IsNullOrEmpty(items[1]) ? RelativePath.Parse(items[1]) : null;

      return new RemoteCoverageServerDeploymentItem
      {
        SourceDirectoryPath = sourceDirectoryPath,
        RemoteStorageDirectoryPath = remoteStorageDirectoryPath
      };
    }
  }

  public class RemoteCoverageServerDeploymentItemConverter : TypeConverterBase<RemoteCoverageServerDeploymentItem>
  {
    public RemoteCoverageServerDeploymentItemConverter()
      : base((context, info, value) => value.ToString(), (descriptorContext, cultureInfo, value) => RemoteCoverageServerDeploymentItem.Parse(value))
    {}
  }

  public class RemoteCoverageServerDeploymentItemSerializer : ValueSerializerBase<RemoteCoverageServerDeploymentItem>
  {
    public RemoteCoverageServerDeploymentItemSerializer()
      : base((context, value) => value.ToString(), (descriptorContext, value) => RemoteCoverageServerDeploymentItem.Parse(value))
    {}
  }
}
