// Stand-in for the platform's list of results that navigation goes through (next and previous result).
namespace JetBrains.Application.ResultList
{
  public interface IResultListHandler
  {
  }
}
