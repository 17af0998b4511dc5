/*
 * Wraps one asynchronous signal of CompletionList values so it can be bound into a protocol model
 * and sent over the wire. A container is built either empty through the public constructor or from
 * a deserialized signal by Read. Both paths go through the internal constructor, so the signal is
 * always marked Async. Init binds the signal under the name advancedItems, Identify assigns its
 * id, and Read and Write move it as the only serialized member.
 */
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
  public class AdvancedItemsContainer : RdBindableBase
  {
      //fields
      [NotNull] private readonly RdSignal<CompletionList> _advancedItems;
      /// <summary>
      /// Exposed through the ISource interface rather than as the RdSignal itself.
      /// </summary>
      [NotNull]
      public ISource<CompletionList> AdvancedItems  {
        get {
          return this._advancedItems;
        }
      }
      
      //publicct
      internal AdvancedItemsContainer([NotNull] RdSignal<CompletionList> advancedItems
      ) {
        // Rejects a null signal up front; a signal produced by Read also passes through this
        // check.
        if (advancedItems == null) throw new ArgumentNullException("advancedItems");
        _advancedItems = advancedItems;
        _advancedItems.Async = true;
      }
      public AdvancedItemsContainer() : this (
        new RdSignal<CompletionList>()
      ){}
      protected override void Init(Lifetime lifetime)
      {
        _advancedItems.Bind(lifetime, this, "advancedItems");
      }
      
      //identify
      public override void Identify(IIdentities ids)
      {
        _advancedItems.Identify(ids);
      }
      
      //pretty print
      public override void Print(PrettyPrinter printer)
      {
        printer.Println("AdvancedItemsContainer (");
        using (printer.IndentCookie())
        {
          printer.Print("advancedItems = "); _advancedItems.PrintEx(printer); printer.Println();
        }
        printer.Print(")");
      }
      public override string ToString()
      {
        var printer = new SingleLinePrettyPrinter();
        Print(printer);
        return printer.ToString();
      }
      public static AdvancedItemsContainer Read(SerializationCtx ctx, UnsafeReader reader)
      {
        RdSignal<CompletionList> advancedItems = RdSignal<CompletionList>.Read(ctx, reader);
        return new AdvancedItemsContainer(advancedItems);
      }
      
      public static void Write(SerializationCtx ctx, UnsafeWriter writer, AdvancedItemsContainer value)
      {
        // Writes only the signal, matching Read, which reads exactly one signal and hands it to
        // the internal constructor.
        RdSignal<CompletionList>.Write(ctx, writer, value._advancedItems);
      }
  }
}
