/*
 * Describes a single find-usages session as a bindable value with a title, a usage list and a
 * target list. The title is a plain string, so only the two lists are passed to binding and
 * identification, while all three fields are printed and serialized. Read and Write move the
 * fields in the order title, usages, targets, and a change to one must be mirrored in the other.
 */
namespace JetBrains.Rider.Model
{
  public class RdFindUsagesSession : JetBrains.Platform.RdFramework.Base.RdBindableBase
  {
    /// <summary>
    /// Set only by the constructor. It is not bound or identified, since it is a string and not a
    /// bindable member.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    public string Title { get; private set; }
    [JetBrains.Annotations.NotNull]
    public JetBrains.Rider.Model.RdUsageList Usages { get; private set; }
    [JetBrains.Annotations.NotNull]
    public JetBrains.Rider.Model.RdUsageTargetList Targets { get; private set; }
    
    /// <summary>
    /// Public, unlike the host models' constructors, and takes ready-made values. Any null argument
    /// throws ArgumentNullException before a property is set.
    /// </summary>
    public RdFindUsagesSession([JetBrains.Annotations.NotNull] string title, [JetBrains.Annotations.NotNull] JetBrains.Rider.Model.RdUsageList usages, [JetBrains.Annotations.NotNull] JetBrains.Rider.Model.RdUsageTargetList targets
    ) : base()
    {
      if (title == null)
        throw new System.ArgumentNullException("title");
      if (usages == null)
        throw new System.ArgumentNullException("usages");
      if (targets == null)
        throw new System.ArgumentNullException("targets");
      
      Title = title;
      Usages = usages;
      Targets = targets;
    }
    
    /// <summary>
    /// Binds only the two list members to the lifetime, with this session as parent and the names
    /// also used by Print.
    /// </summary>
    protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
    {
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(Usages, lifetime, this, "usages");
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(Targets, lifetime, this, "targets");
    }
    
    /// <summary>
    /// Identifies the same two lists Init binds, in the same order.
    /// </summary>
    public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
    {
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(Usages, ids);
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(Targets, ids);
    }
    
    public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("RdFindUsagesSession (");
      using (printer.IndentCookie())
      {
        printer.Print("title = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Title, printer); printer.Println();
        printer.Print("usages = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Usages, printer); printer.Println();
        printer.Print("targets = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Targets, printer); printer.Println();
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
    /// Reads the title string first, then the usage list, then the target list; Write keeps that
    /// order.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.RdFindUsagesSession> Read = (ctx, reader) => 
    {
      var title = reader.ReadString();
      var usages = JetBrains.Rider.Model.RdUsageList.Read(ctx, reader);
      var targets = JetBrains.Rider.Model.RdUsageTargetList.Read(ctx, reader);
      return new JetBrains.Rider.Model.RdFindUsagesSession(title, usages, targets);
    };
    
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.RdFindUsagesSession> Write = (ctx, writer, value) => 
    {
      writer.Write(value.Title);
      JetBrains.Rider.Model.RdUsageList.Write(ctx, writer, value.Usages);
      JetBrains.Rider.Model.RdUsageTargetList.Write(ctx, writer, value.Targets);
    };
  }
}
