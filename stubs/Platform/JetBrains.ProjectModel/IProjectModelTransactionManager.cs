// Stand-in for the platform's manager of the project model's transactions (a host service, not rebuilt); the parts only hand it on.
namespace JetBrains.ProjectModel
{
  public interface IProjectModelTransactionManager
  {
  }
}
