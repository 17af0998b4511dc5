/*
 * Serializes project properties as the owning factory's GUID followed by a payload that the value
 * writes itself. Read looks the factory up by that GUID and lets it parse the payload, so the GUID
 * must always precede the payload on both sides for the stream to stay aligned.
 */
using JetBrains.ProjectModel.Properties;
using JetBrains.Rd.Reflection;
using JetBrains.Serialization;
using JetBrains.Serialization.Impl;

namespace JetBrains.Platform.VisualStudio.Protocol.Marshallers.ProjectModel
{
  public class ProjectPropertiesMarshaller : IBuiltInMarshaller<IProjectProperties>
  {
    private readonly ProjectPropertiesFactory myProjectPropertiesFactory;

    public ProjectPropertiesMarshaller(ProjectPropertiesFactory projectPropertiesFactory)
    {
      myProjectPropertiesFactory = projectPropertiesFactory;
    }

    public IProjectProperties Read(JetBrains.Rd.SerializationCtx ctx, UnsafeReader reader)
    {
      var factoryGuid = reader.ReadGuid();
      var factory = myProjectPropertiesFactory.GetFactory(factoryGuid);
      return factory.Read(reader, null);
    }

    public void Write(JetBrains.Rd.SerializationCtx ctx, UnsafeWriter writer, IProjectProperties value)
    {
      writer.Write(value.OwnerFactoryGuid);
      value.WriteProjectProperties(writer, null);
    }
  }
}
