// Stand-in for the protocol framework's empty value, for calls that take or give nothing.
namespace JetBrains.Platform.RdFramework
{
  public sealed class Unit
  {
    public static readonly Unit Instance = new Unit();

    public static readonly CtxReadDelegate<Unit> Read = (ctx, reader) => Instance;

    public static readonly CtxWriteDelegate<Unit> Write = (ctx, writer, value) => { };
  }
}
