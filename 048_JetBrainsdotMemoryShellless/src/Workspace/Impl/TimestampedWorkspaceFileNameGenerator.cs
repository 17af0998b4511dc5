/*
 * Names workspace files as the cleaned workspace name followed by the local time with milliseconds
 * and ".dmw", in the shape "name.yyyy-MM-ddTHH-mm-ss.fff.dmw"; the wildcards match that shape,
 * with one "?" per digit.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Common.Util;

namespace JetBrains.dotMemory.Shellless.Workspace.Impl
{
  public sealed class TimestampedWorkspaceFileNameGenerator : IWorkspaceFileNameGenerator
  {
    private const string TestWildcardSuffix = ".????-??-??T??-??-??.???.dmw";

    private const string AnyTestWildcard = "*" + TestWildcardSuffix;

    [NotNull]
    public string AnyWorkspaceWildcard => AnyTestWildcard;

    [NotNull]
    public string GetWorkspaceWildcard ([NotNull] string workspaceName)
    {
      if (workspaceName == null)
        throw new ArgumentNullException (nameof(workspaceName));

      return workspaceName + TestWildcardSuffix;
    }

    [NotNull]
    public string Generate ([NotNull] string workspaceName)
    {
      // The name goes through ValidFilenameHelper first, and the time uses hyphens instead of
      // colons.
      return string.Format ("{0}.{1:yyyy-MM-ddTHH-mm-ss.fff}{2}", ValidFilenameHelper.BuildValidFileName (workspaceName), DateTime.Now, ".dmw");
    }
  }
}
