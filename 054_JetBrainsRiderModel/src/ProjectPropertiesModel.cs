using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The properties of a project. No file of this part names its fields, so it carries none.
  /// </summary>
  public class ProjectPropertiesModel : IEquatable<ProjectPropertiesModel>, IPrintable
  {
    public static ProjectPropertiesModel Read(SerializationCtx ctx, UnsafeReader reader) => new ProjectPropertiesModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ProjectPropertiesModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("ProjectPropertiesModel ()");

    public override string ToString() => "ProjectPropertiesModel ()";

    public bool Equals(ProjectPropertiesModel other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as ProjectPropertiesModel);

    public override int GetHashCode() => 0;
  }
}
