// Stand-in for the platform's data context: what an action or a settings context is about; the parts only hand it on.
namespace JetBrains.Application.DataContext
{
  public interface IDataContext
  {
  }
}
