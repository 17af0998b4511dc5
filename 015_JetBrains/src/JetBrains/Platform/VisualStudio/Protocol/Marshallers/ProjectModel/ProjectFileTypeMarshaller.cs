/*
 * Transfers a project file type by sending only its runtime Type through the injected Type
 * marshaller. On read, the receiver looks up that type's static instance property and returns its
 * value, so the result is the object held in that static property rather than a newly built one.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.ProjectModel;
using JetBrains.Rd;
using JetBrains.Rd.Reflection;
using JetBrains.Serialization;
using JetBrains.Serialization.Impl;
using JetBrains.Util.dataStructures;

namespace JetBrains.Platform.VisualStudio.Protocol.Marshallers.ProjectModel
{
  public class ProjectFileTypeMarshaller : IBuiltInMarshaller<ProjectFileType>
  {
    private readonly IBuiltInMarshaller<Type> myTypeMarshaller;

    public ProjectFileTypeMarshaller(IBuiltInMarshaller<Type> typeMarshaller)
    {
      myTypeMarshaller = typeMarshaller;
    }

    public ProjectFileType Read(JetBrains.Rd.SerializationCtx ctx, UnsafeReader reader)
    {
      var type = myTypeMarshaller.Read(ctx, reader);
      if (type ==  null)
        return null;
      var property = ProjectFileTypes.GetStaticInstancePropertyInfo(type);
      return (ProjectFileType) property.GetValue(null);
    }

    public void Write(JetBrains.Rd.SerializationCtx ctx, UnsafeWriter writer, ProjectFileType value)
    {
      // A null file type is sent as a null Type, which Read turns back into null.
      var type = value?.GetType(); 
      myTypeMarshaller.Write(ctx, writer, type);
    }
  }
}
