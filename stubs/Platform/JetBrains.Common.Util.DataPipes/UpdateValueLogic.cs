// Stand-in for the platform's choice of how a pipe that switches threads treats values that come while the last one
// is still on its way; the parts take the default, under which each value is passed on in order.
namespace JetBrains.Common.Util.DataPipes
{
  public enum UpdateValueLogic
  {
  }
}
