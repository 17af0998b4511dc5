// Stand-in for the platform's key of a value in a data context.
namespace JetBrains.Application.DataContext
{
  public sealed class DataConstant<T>
  {
    public DataConstant(string name)
    {
      Name = name;
    }

    public string Name { get; }

    public override string ToString() => Name;
  }
}
