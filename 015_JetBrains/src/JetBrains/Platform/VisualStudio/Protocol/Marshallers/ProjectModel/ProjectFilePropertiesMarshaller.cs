/*
 * Serializes project file properties by prefixing the payload with the GUID of the factory that
 * owns the value. The payload itself is written by the value and read by that factory, so this
 * marshaller only routes by GUID.
 */
using JetBrains.ProjectModel.Properties;
using JetBrains.Rd.Reflection;
using JetBrains.Serialization;
using JetBrains.Serialization.Impl;

namespace JetBrains.Platform.VisualStudio.Protocol.Marshallers.ProjectModel
{
  public class ProjectFilePropertiesMarshaller : IBuiltInMarshaller<IProjectFileProperties>
  {
    private readonly ProjectFilePropertiesFactory myProjectFilePropertiesFactory;

    public ProjectFilePropertiesMarshaller(ProjectFilePropertiesFactory projectFilePropertiesFactory)
    {
      myProjectFilePropertiesFactory = projectFilePropertiesFactory;
    }

    public IProjectFileProperties Read(JetBrains.Rd.SerializationCtx ctx, UnsafeReader reader)
    {
      var factoryGuid = reader.ReadGuid();
      // The GUID written first selects which factory parses the rest, so the order GUID then
      // payload must match Write.
      var factory = myProjectFilePropertiesFactory.GetFactory(factoryGuid);
      return factory.ReadProjectFileProperties(reader, null);
    }

    public void Write(JetBrains.Rd.SerializationCtx ctx, UnsafeWriter writer, IProjectFileProperties value)
    {
      writer.Write(value.OwnerFactoryGuid);
      value.WriteProjectFileProperties(writer, null);
    }
  }
}
