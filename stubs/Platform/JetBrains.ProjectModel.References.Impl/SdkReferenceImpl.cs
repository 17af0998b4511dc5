// Stand-in for the project model's reference of a project to an SDK (the project model's visitors only meet it).
namespace JetBrains.ProjectModel.References.Impl
{
  public class SdkReferenceImpl
  {
  }
}
