// Stand-in for the IDE integration's wrapper of an item of Visual Studio's automation model (EnvDTE's ProjectItem, the
// extension object of a hierarchy's item): its properties by name and the file of its project, read late-bound.
using System;
using System.Reflection;

namespace JetBrains.VsIntegration.Shell.EnvDte
{
  public static class EnvDteProjectItemEx
  {
    /// <summary>The item of the automation model; null for none.</summary>
    public static ProjectItem TryCreateProjectItem(this IEnvDteWrapper dte, object extObject) => extObject == null ? null : new ProjectItem(extObject);

    private static object Get(object target, string name, params object[] args) =>
      target?.GetType().InvokeMember(name, BindingFlags.GetProperty | (args.Length > 0 ? BindingFlags.InvokeMethod : 0), null, target, args);

    public sealed class ProjectItem
    {
      private readonly object myItem;

      public ProjectItem(object item) => myItem = item;

      public Properties Properties => new Properties(Get(myItem, "Properties"));

      public Project ContainingProject => new Project(Get(myItem, "ContainingProject"));
    }

    public sealed class Properties
    {
      private readonly object myProperties;

      public Properties(object properties) => myProperties = properties;

      /// <summary>The property of the name; null when there is none.</summary>
      public Property TryGetProperty(string name)
      {
        try
        {
          var property = myProperties?.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, myProperties, new object[] {name});
          return property == null ? null : new Property(property);
        }
        catch (Exception)
        {
          return null;
        }
      }
    }

    public sealed class Property
    {
      private readonly object myProperty;

      public Property(object property) => myProperty = property;

      public object Value => Get(myProperty, "Value");
    }

    public sealed class Project
    {
      private readonly object myProject;

      public Project(object project) => myProject = project;

      public string FileName => Get(myProject, "FileName") as string;
    }
  }
}
