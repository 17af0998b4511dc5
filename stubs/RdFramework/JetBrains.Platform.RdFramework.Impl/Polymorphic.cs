// Stand-in for the protocol framework's serializer of values whose class is known only at run time: through the
// registry of the context, by the name of the value's class.
namespace JetBrains.Platform.RdFramework.Impl
{
  public static class Polymorphic<T>
  {
    public static readonly CtxReadDelegate<T> Read = (ctx, reader) => ctx.Serializers.Read<T>(ctx, reader);

    public static readonly CtxWriteDelegate<T> Write = (ctx, writer, value) => ctx.Serializers.Write(ctx, writer, value);
  }
}
