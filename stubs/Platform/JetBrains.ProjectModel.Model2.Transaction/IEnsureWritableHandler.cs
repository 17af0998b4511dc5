// Stand-in for the platform's handler that makes the project model's files writable before they change (a host service, not rebuilt); the parts only hand it on.
namespace JetBrains.ProjectModel.Model2.Transaction
{
  public interface IEnsureWritableHandler
  {
  }
}
