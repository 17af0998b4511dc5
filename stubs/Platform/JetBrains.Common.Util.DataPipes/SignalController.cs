// Stand-in for the platform's signal source of a data pipe: each Raise makes the pipes that start from it compute
// anew; a subscriber that comes after a Raise gets that one at once.
namespace JetBrains.Common.Util.DataPipes
{
  public sealed class SignalController
  {
    private readonly IDataController<object> myRaises = DataProviders.Create<object>();

    public void Raise() => myRaises.Value = new object();

    public IDataProvider<object> ToProvider() => myRaises;
  }
}
