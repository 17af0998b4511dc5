/*
 * Wraps a list of usage-grouping rules as one bindable rd model object, so the rules are bound,
 * identified, printed and serialized as a group. Init and Identify pass the whole Items list to
 * the framework helpers rather than looping over the rules themselves. Read and Write hand each
 * element to RdUsageGroupingRule.Read and RdUsageGroupingRule.Write through list serializers.
 */
namespace JetBrains.Rider.Model
{
  public class RdUsageGroupingRuleList : JetBrains.Platform.RdFramework.Base.RdBindableBase
  {
    [JetBrains.Annotations.NotNull]
    public System.Collections.Generic.List<JetBrains.Rider.Model.RdUsageGroupingRule> Items { get; private set; }

    /// <summary>
    /// Stores the caller's list instance itself, not a copy, so later changes the caller makes to
    /// that list show through Items. A null list throws ArgumentNullException, while an empty list
    /// is accepted.
    /// </summary>
    public RdUsageGroupingRuleList([JetBrains.Annotations.NotNull] System.Collections.Generic.List<JetBrains.Rider.Model.RdUsageGroupingRule> items)
    {
      if (items == null) throw new System.ArgumentNullException("items");

      Items = items;
    }

    protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
    {
      // The whole list goes to BindEx under the name items, the same label Print uses.
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(Items, lifetime, this, "items");
    }

    public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
    {
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(Items, ids);
    }

    public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("RdUsageGroupingRuleList (");
      using (printer.IndentCookie())
      {
        printer.Print("items = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Items, printer); printer.Println();
      }
      printer.Print(")");
    }

    public override string ToString()
    {
      var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }

    /// <summary>
    /// Built once, when the static fields initialize, and captures RdUsageGroupingRule.Read as the
    /// element reader. WriteRdUsageGroupingRuleList below does the same with
    /// RdUsageGroupingRule.Write.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<System.Collections.Generic.List<JetBrains.Rider.Model.RdUsageGroupingRule>> ReadRdUsageGroupingRuleList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<JetBrains.Rider.Model.RdUsageGroupingRule>(JetBrains.Rider.Model.RdUsageGroupingRule.Read);
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<RdUsageGroupingRuleList> Read = new JetBrains.Platform.RdFramework.CtxReadDelegate<RdUsageGroupingRuleList>((ctx, reader) => 
    {
      var _items = ReadRdUsageGroupingRuleList(ctx, reader);
      return new RdUsageGroupingRuleList(_items);
    }

    );
    
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<System.Collections.Generic.List<JetBrains.Rider.Model.RdUsageGroupingRule>> WriteRdUsageGroupingRuleList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<JetBrains.Rider.Model.RdUsageGroupingRule>(JetBrains.Rider.Model.RdUsageGroupingRule.Write);
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<RdUsageGroupingRuleList> Write = new JetBrains.Platform.RdFramework.CtxWriteDelegate<RdUsageGroupingRuleList>((ctx, writer, value) => 
    {
      // The object's entire wire form is the list, so Read needs nothing beyond
      // ReadRdUsageGroupingRuleList to rebuild it.
      WriteRdUsageGroupingRuleList(ctx, writer, value.Items);
    }
    );
  }
}
