// Stand-in for the platform's arguments that carry a value in and the handlers' answer out.
namespace JetBrains.Util
{
  public sealed class InOutEventArgs<TIn, TOut>
  {
    public InOutEventArgs(TIn input)
    {
      In = input;
    }

    public TIn In { get; }

    public TOut Out { get; set; }
  }
}
