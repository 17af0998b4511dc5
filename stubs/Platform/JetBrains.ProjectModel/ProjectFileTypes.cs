// Stand-in for the platform's registry of the kinds of a project's files.
using System;
using System.Reflection;

namespace JetBrains.ProjectModel
{
  public static class ProjectFileTypes
  {
    /// <summary>The public static Instance property of the kind of file.</summary>
    public static PropertyInfo GetStaticInstancePropertyInfo(Type type) =>
      type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static) ?? throw new ArgumentException(type.FullName + " has no static Instance property", nameof(type));
  }
}
