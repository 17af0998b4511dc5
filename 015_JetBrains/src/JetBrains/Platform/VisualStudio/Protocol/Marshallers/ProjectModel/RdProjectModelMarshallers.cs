/*
 * Shell component that registers custom marshallers for project model types with the reflection
 * serializers, so these interfaces and types can cross the protocol. OnCreated runs on the
 * serializer facade and adds one registration per type. It reuses the injected property factories
 * for the property marshallers.
 */
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Parts;
using JetBrains.ProjectModel.BuildTools;
using JetBrains.ProjectModel.Properties;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.Rd;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Marshallers.ProjectModel
{
  [ShellComponent(Instantiation.DemandAnyThreadUnsafe)]
  public class RdProjectModelMarshallers : IRdConfigurator
  {
    /// <summary>
    /// Factory handed to the project properties marshaller on each OnCreated call.
    /// </summary>
    private readonly ProjectPropertiesFactory myProjectPropertiesFactory;
    private readonly ProjectFilePropertiesFactory myProjectFilePropertiesFactory;

    public RdProjectModelMarshallers(ProjectPropertiesFactory projectPropertiesFactory, ProjectFilePropertiesFactory projectFilePropertiesFactory)
    {
      myProjectPropertiesFactory = projectPropertiesFactory;
      myProjectFilePropertiesFactory = projectFilePropertiesFactory;
    }

    public void OnCreated(ReflectionSerializersFacade instance)
    {
      var serializers = instance.Serializers;

      // One search descriptor marshaller instance serves all four search descriptor interfaces;
      // each is registered separately so every declared type resolves to it.
      var projectSearchDescriptorMarshaller = new ProjectSearchDescriptorMarshaller(serializers);
      serializers.Register(typeof(IProjectModelElementSearchDescriptor), SerializerPair.FromMarshaller<IProjectModelElementSearchDescriptor>(projectSearchDescriptorMarshaller));
      serializers.Register(typeof(IProjectSearchDescriptor), SerializerPair.FromMarshaller<IProjectSearchDescriptor>(projectSearchDescriptorMarshaller));
      serializers.Register(typeof(IProjectSearchDescriptorEx), SerializerPair.FromMarshaller<IProjectSearchDescriptorEx>(projectSearchDescriptorMarshaller));
      serializers.Register(typeof(IProjectItemSearchDescriptor), SerializerPair.FromMarshaller<IProjectItemSearchDescriptor>(projectSearchDescriptorMarshaller));

      // The property marshallers get the injected factories rather than building their own.
      serializers.Register(typeof(IProjectProperties), SerializerPair.FromMarshaller<IProjectProperties>(new ProjectPropertiesMarshaller(myProjectPropertiesFactory)));
      serializers.Register(typeof (IProjectFileProperties), SerializerPair.FromMarshaller<IProjectFileProperties>(new ProjectFilePropertiesMarshaller( myProjectFilePropertiesFactory)));

      serializers.Register(typeof(IBuildTool), SerializerPair.FromMarshaller<IBuildTool>(new BuildToolMarshaller()));

      // The project file type marshaller is built around a system type marshaller that it
      // receives.
      serializers.Register(typeof(ProjectFileType), SerializerPair.FromMarshaller<ProjectFileType>(new ProjectFileTypeMarshaller(new SystemTypeMarshaller())));
    }
  }

  /// <summary>
  /// Marks this namespace's components as requiring the project model zone.
  /// </summary>
  [ZoneMarker]
  public class ZoneMarker : IRequire<IProjectModelZone> { }
}
