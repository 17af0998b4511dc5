using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The result of a project model task. No file of this part names its fields, so it carries none.
  /// </summary>
  public class ProjectModelTaskResult : IEquatable<ProjectModelTaskResult>, IPrintable
  {
    public static ProjectModelTaskResult Read(SerializationCtx ctx, UnsafeReader reader) => new ProjectModelTaskResult();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ProjectModelTaskResult value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("ProjectModelTaskResult ()");

    public override string ToString() => "ProjectModelTaskResult ()";

    public bool Equals(ProjectModelTaskResult other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as ProjectModelTaskResult);

    public override int GetHashCode() => 0;
  }
}
