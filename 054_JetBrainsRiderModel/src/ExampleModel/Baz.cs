/*
 * Defines Baz, a Bar subtype that holds two plain values (a required Foo and an optional Bar), two
 * reactive properties and two reactive maps, plus the y property and X value it hands to its base.
 * The public constructor builds fresh empty properties and maps, while Read rebuilds an instance
 * from a stream through the internal constructor. Init binds each reactive part under a fixed name
 * and Identify gives each one an id. Write and Read must keep the same field order, because the
 * stream carries no names. Print lists every field, and ToString reuses it on one line.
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
  public class Baz : Bar, IPrintable
  {
    //fields
    [NotNull] public Foo Foo { get; private set; }
    [CanBeNull] public Bar Bar { get; private set; }

    //readonly fields
    [NotNull]
    public IRdProperty<Foo> Foo1
    {
      get { return _foo1; }
    }

    [NotNull]
    public IRdProperty<Bar> Bar1
    {
      get { return _bar1; }
    }

    [NotNull]
    public IViewableMap<int, ScalarPrimer> MapScalar
    {
      get { return _mapScalar; }
    }

    [NotNull]
    public IViewableMap<int, Foo> MapBindable
    {
      get { return _mapBindable; }
    }

    //private fields
    [NotNull] private readonly RdProperty<Foo> _foo1;
    [NotNull] private readonly RdProperty<Bar> _bar1;
    [NotNull] private readonly RdMap<int, ScalarPrimer> _mapScalar;
    [NotNull] private readonly RdMap<int, Foo> _mapBindable;
    
    //primary constructor
    internal Baz([NotNull] Foo foo, [CanBeNull] Bar bar, [NotNull] RdProperty<Foo> foo1, [NotNull] RdProperty<Bar> bar1, [NotNull] RdMap<int, ScalarPrimer> mapScalar, [NotNull] RdMap<int, Foo> mapBindable, [NotNull] RdProperty<string> y, int x ) : base(y, x)
    {
      // bar is the only argument marked nullable, so it gets no check here.
      if (foo == null) throw new ArgumentNullException("foo");
      if (foo1 == null) throw new ArgumentNullException("foo1");
      if (bar1 == null) throw new ArgumentNullException("bar1");
      if (mapScalar == null) throw new ArgumentNullException("mapScalar");
      if (mapBindable == null) throw new ArgumentNullException("mapBindable");
      
      Foo = foo;
      Bar = bar;
      _foo1 = foo1;
      _bar1 = bar1;
      _mapScalar = mapScalar;
      _mapBindable = mapBindable;
      
      // _y is not declared in this class; it belongs to the base type, whose constructor has
      // already run by this point. Only the scalar map and y get OptimizeNested, and only the
      // scalar map is made Async.
      _mapScalar.OptimizeNested = true;
      _y.OptimizeNested = true;
      _mapScalar.Async = true;
    }
    
    //default constructor
    public Baz(Foo foo, Bar bar, int x) : this(foo, bar,
      new RdProperty<Foo>(),
      new RdProperty<Bar>(),
      new RdMap<int, ScalarPrimer>(),
      new RdMap<int, Foo>(),
      new RdProperty<string>(),
      x
      )
    {
    }
    //initializer
    protected override void Init(Lifetime lifetime)
    {
      // Each part is bound to this object under its own name. Foo must already be non-null, which
      // the constructor enforces.
      Foo.Bind(lifetime, this, "foo");
      // Bar is optional, so it is bound only when present, and the same guard appears in Identify.
      if (Bar != null) Bar.Bind(lifetime, this, "bar");
      _foo1.Bind(lifetime, this, "foo1");
      _bar1.Bind(lifetime, this, "bar1");
      _mapScalar.Bind(lifetime, this, "mapScalar");
      _mapBindable.Bind(lifetime, this, "mapBindable");
      _y.Bind(lifetime, this, "y");
    }
    
    //identify
    public override void Identify(IIdentities ids)
    {
      Foo.Identify(ids);
      // The null guard mirrors Init, so an absent Bar gets no id.
      if (Bar != null) Bar.Identify(ids);
      _foo1.Identify(ids);
      _bar1.Identify(ids);
      _mapScalar.Identify(ids);
      _mapBindable.Identify(ids);
      _y.Identify(ids);
    }
    
    //pretty-print
    public override void Print(PrettyPrinter printer)
    {
      printer.Println("Baz (");
      using (printer.IndentCookie())
      {
        // Fields print in declaration order, with the base's y and X last, one per indented line.
        printer.Print("foo = "); Foo.PrintEx(printer); printer.Println();
        printer.Print("bar = "); Bar.PrintEx(printer); printer.Println();
        printer.Print("foo1 = "); _foo1.PrintEx(printer); printer.Println();
        printer.Print("bar1 = "); _bar1.PrintEx(printer); printer.Println();
        printer.Print("mapScalar = "); _mapScalar.PrintEx(printer); printer.Println();
        printer.Print("mapBindable = "); _mapBindable.PrintEx(printer); printer.Println();
        printer.Print("y = "); _y.PrintEx(printer); printer.Println();
        printer.Print("x = "); X.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    override public string ToString()
    {
      // The single-line printer turns the multi-line layout of Print into one line.
      var printer = new SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
    
    //marshaller
    public static Baz Read(SerializationCtx ctx, UnsafeReader reader)
    {
      var foo = ctx.Serializers.Read<Foo>(ctx, reader);
      // A nullness flag precedes Bar in the stream. When the flag says absent, nothing more is
      // read for Bar and it stays null.
      var bar = reader.ReadNullness() ? ctx.Serializers.Read<Bar>(ctx, reader) : null;
      var foo1 = RdProperty<Foo>.Read(ctx, reader);
      var bar1 = RdProperty<Bar>.Read(ctx, reader);
      var mapScalar = RdMap<int, ScalarPrimer>.Read(ctx, reader);
      var mapBindable = RdMap<int, Foo>.Read(ctx, reader);
      var y = RdProperty<string>.Read(ctx, reader);
      // X is read last as a plain int, matching the final step of Write.
      int x = reader.ReadInt();
      return new Baz(foo, bar, foo1, bar1, mapScalar, mapBindable, y, x);
    }
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, Baz value)
    {
      ctx.Serializers.Write(ctx, writer, value.Foo);
      // The value returned by WriteNullness decides whether the Bar body follows the flag,
      // producing exactly what Read checks for.
      if (writer.WriteNullness(value.Bar)) ctx.Serializers.Write(ctx, writer, value.Bar);
      RdProperty<Foo>.Write(ctx, writer, value._foo1);
      RdProperty<Bar>.Write(ctx, writer, value._bar1);
      RdMap<int, ScalarPrimer>.Write(ctx, writer, value._mapScalar);
      RdMap<int, Foo>.Write(ctx, writer, value._mapBindable);
      RdProperty<string>.Write(ctx, writer, value._y);
      writer.Write(value.X);
    }
  }
}
