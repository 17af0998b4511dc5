// Stand-in for the platform's threading service of the application; the parts only hand it on.
namespace JetBrains.Application.Threading
{
  public interface IThreading
  {
  }
}
