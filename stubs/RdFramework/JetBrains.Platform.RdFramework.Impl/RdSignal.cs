// Stand-in for the protocol framework's signal: a value fired on one side reaches the handlers on both.
using System;
using System.IO;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;

namespace JetBrains.Platform.RdFramework.Impl
{
  public class RdSignal<T> : RdReactiveBase, ISource<T>
  {
    private readonly CtxReadDelegate<T> myRead;
    private readonly CtxWriteDelegate<T> myWrite;
    private readonly Signal<T> mySignal = new Signal<T>();

    public RdSignal(CtxReadDelegate<T> read, CtxWriteDelegate<T> write)
    {
      myRead = read;
      myWrite = write;
    }

    public void Fire(T value)
    {
      Send((ctx, writer) => myWrite(ctx, writer, value));
      mySignal.Fire(value);
    }

    public void Advise(Lifetime lifetime, Action<T> handler) => mySignal.Advise(lifetime, handler);

    public override void OnWireReceived(BinaryReader reader) => mySignal.Fire(myRead(Ctx, reader));

    public override void Print(PrettyPrinter printer) => printer.Print("RdSignal");
  }
}
