// Stand-in for the platform's log record filter; the parts only hand in empty lists of them.
namespace JetBrains.Util.Logging
{
  public interface IFilter
  {
  }
}
