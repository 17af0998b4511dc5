using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;
using System;


namespace JetBrains.Rider.Model
{
  /// <summary>
  /// <p>Model class holding the TODO items per file</p>
  /// </summary>
  public class AllTodoItems : RdBindableBase
  {
      //fields
      [NotNull] private readonly RdMap<string, TodoItems> _filesToCount;
      [NotNull]
      public IViewableMap<string, TodoItems> FilesToCount  {
        get {
          return this._filesToCount;
        }
      }
      
      //publicct
      internal AllTodoItems([NotNull] RdMap<string, TodoItems> filesToCount
      ) {
        if (filesToCount == null) throw new ArgumentNullException("filesToCount");
        _filesToCount = filesToCount;
        _filesToCount.OptimizeNested = true;
        _filesToCount.Async = true;
      }
      public AllTodoItems() : this (
        new RdMap<string, TodoItems>()
      ){}
      protected override void Init(Lifetime lifetime)
      {
        _filesToCount.Bind(lifetime, this, "filesToCount");
      }
      
      //identify
      public override void Identify(IIdentities ids)
      {
        _filesToCount.Identify(ids);
      }
      
      //pretty print
      public override void Print(PrettyPrinter printer)
      {
        printer.Println("AllTodoItems (");
        using (printer.IndentCookie())
        {
          printer.Print("filesToCount = "); _filesToCount.PrintEx(printer); printer.Println();
        }
        printer.Print(")");
      }
      public override string ToString()
      {
        var printer = new SingleLinePrettyPrinter();
        Print(printer);
        return printer.ToString();
      }
      /// <summary>
      /// The container returned here still has to be bound before Init attaches the map under the
      /// name filesToCount.
      /// </summary>
      public static AllTodoItems Read(SerializationCtx ctx, UnsafeReader reader)
      {
        RdMap<string, TodoItems> filesToCount = RdMap<string, TodoItems>.Read(ctx, reader);
        return new AllTodoItems(filesToCount);
      }
      
      public static void Write(SerializationCtx ctx, UnsafeWriter writer, AllTodoItems value)
      {
        // Only the map is written, so the layout is exactly what RdMap.Write emits and what Read
        // expects back.
        RdMap<string, TodoItems>.Write(ctx, writer, value._filesToCount);
      }
  }
}
