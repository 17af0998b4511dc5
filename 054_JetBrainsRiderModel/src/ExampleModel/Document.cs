/*
 * Defines Document, a bindable object carrying a FooBar moniker, an optional text buffer and a
 * remote call AndBackAgain that takes a string and returns an int. Only the call is bound in Init
 * and identified in Identify. The moniker and buffer are plain values that travel only through
 * Read and Write. The public constructor takes the buffer and creates a new FooBar and a new call.
 * Read rebuilds all three through the internal constructor, in the order Write emitted them.
 */
using System;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Tasks;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;

// MelbeTra disable RedundantNameQualifier
// MelbeTra disable InconsistentNaming
// MelbeTra disable CheckNamespace
// MelbeTra disable UnusedParameter.Local

namespace JetBrains.Rider.Model.ExampleModel
{
  public class Document : RdBindableBase
  {
    //fields
    [NotNull] public FooBar Moniker { get; private set; }
    [CanBeNull] public string Buffer { get; private set; }
    
    //readonly fields
    [NotNull]
    public IRdCall<string, int> AndBackAgain
    {
      get { return _andBackAgain; }
    }
    
    //private fields
    [NotNull] private readonly RdCall<string, int> _andBackAgain;

    //primary constructor
    internal Document([NotNull] FooBar moniker, [CanBeNull] string buffer, [NotNull] RdCall<string, int> andBackAgain)
    {
      // buffer is the only nullable argument and is stored without a check.
      if (moniker == null) throw new ArgumentNullException("moniker");      
      if (andBackAgain == null) throw new ArgumentNullException("andBackAgain");
      
      Moniker = moniker;
      Buffer = buffer;
      
      _andBackAgain = andBackAgain;
    }
    
    //default constructor
    public Document(string buffer) : this(
      new FooBar(),
      buffer,
      new RdCall<string, int>()
    )
    {
    }
    //initializer
    protected override void Init(Lifetime lifetime)
    {
      // Moniker and Buffer are not bound, because only the call takes part in binding.
      _andBackAgain.Bind(lifetime, this, "andBackAgain");
    }
    
    //identify
    public override void Identify(IIdentities ids)
    {
      _andBackAgain.Identify(ids);
    }
    
    //pretty-print
    public override void Print(PrettyPrinter printer)
    {
      printer.Println("Document (");
      using (printer.IndentCookie())
      {
        printer.Print("moniker = "); Moniker.PrintEx(printer); printer.Println();
        printer.Print("buffer = "); Buffer.PrintEx(printer); printer.Println();
        printer.Print("andBackAgain = "); _andBackAgain.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    override public string ToString()
    {
      var printer = new SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
    
    //marshaller
    public static Document Read(SerializationCtx ctx, UnsafeReader reader)
    {
      var moniker = FooBar.Read(ctx, reader);
      // A nullness flag precedes the buffer. For a null buffer only the flag is present, so Read
      // yields null without reading a string.
      var buffer = reader.ReadNullness() ? reader.ReadString() : null;
      var andBackAgain = RdCall<string, int>.Read(ctx, reader);
      return new Document(moniker, buffer, andBackAgain);
    }
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, Document value)
    {
      FooBar.Write(ctx, writer, value.Moniker);
      // The flag written here is what Read tests. When it reports a value, the string body
      // follows, and otherwise nothing is written for the buffer.
      if (writer.WriteNullness(value.Buffer)) writer.Write(value.Buffer);
      RdCall<string, int>.Write(ctx, writer, value._andBackAgain);
    }
  }
}
