/*
 * Immutable request data that names a usage by an integer index and says whether focus should be
 * requested. It has value equality and its own binary form. Unlike the bindable model objects, it
 * is never bound or identified; it is only printed, compared and serialized, as an int followed by
 * a bool.
 */
namespace JetBrains.Rider.Model
{
  public class RdUsageNavigationData : JetBrains.Platform.RdFramework.Base.IPrintable, System.IEquatable<RdUsageNavigationData>
  {
    public int Index { get; private set; }

    public bool RequestFocus { get; private set; }

    /// <summary>
    /// There is no range check, so any int, including a negative one, is stored as given.
    /// </summary>
    public RdUsageNavigationData(int index, bool requestFocus)
    {
      Index = index;
      RequestFocus = requestFocus;
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // The exact runtime types must match, so an instance of a subclass never equals an instance
      // of this class here.
      if (obj.GetType() != GetType()) return false;
      return Equals((RdUsageNavigationData) obj);
    }

    public bool Equals(RdUsageNavigationData other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      return Index == other.Index && RequestFocus == other.RequestFocus;
    }

    /// <summary>
    /// Folds both fields together with multiplier 31, where an int hashes to itself and a true bool
    /// to 1. For Index 5 and RequestFocus true: 0*31+5 = 5, then 5*31+1 = 156. unchecked lets large
    /// indexes wrap around instead of throwing.
    /// </summary>
    public override int GetHashCode()
    {
      unchecked
      {
        var hash = 0;
        hash = hash * 31 + Index.GetHashCode();
        hash = hash * 31 + RequestFocus.GetHashCode();
        return hash;
      }
    }

    public void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("RdUsageNavigationData (");
      using (printer.IndentCookie())
      {
        printer.Print("index = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Index, printer); printer.Println();
        printer.Print("requestFocus = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(RequestFocus, printer); printer.Println();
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
    /// Reads the int and then the bool, the same order Write uses.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<RdUsageNavigationData> Read = new JetBrains.Platform.RdFramework.CtxReadDelegate<RdUsageNavigationData>((ctx, reader) => 
    {
      var _index = reader.ReadInt();
      var _requestFocus = reader.ReadBool();
      return new RdUsageNavigationData(_index, _requestFocus);
    }

    );
    
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<RdUsageNavigationData> Write = new JetBrains.Platform.RdFramework.CtxWriteDelegate<RdUsageNavigationData>((ctx, writer, value) => 
    {
      writer.Write(value.Index);
      writer.Write(value.RequestFocus);
    }
    );
  }
}
