/*
 * Holds an immutable pair of strings with an overwrite flag, all set once through the constructor.
 * Equality and hashing use all three fields, and Print and ToString render them. Read and Write
 * serialize the fields in the order from, to, overwrite. It is a plain printable value with no
 * binding or identity steps.
 */
namespace JetBrains.Rider.Model
{
  public class RdFromTo : JetBrains.Platform.RdFramework.Base.IPrintable, System.IEquatable<JetBrains.Rider.Model.RdFromTo>
  {
    [JetBrains.Annotations.NotNull]
    public string From { get; private set; }
    [JetBrains.Annotations.NotNull]
    public string To { get; private set; }
    public bool Overwrite { get; private set; }
    
    /// <summary>
    /// Both strings must be non-null, or ArgumentNullException is thrown. The flag needs no check
    /// since a bool cannot be null.
    /// </summary>
    public RdFromTo([JetBrains.Annotations.NotNull] string from, [JetBrains.Annotations.NotNull] string to, bool overwrite
    ) : base()
    {
      if (from == null)
        throw new System.ArgumentNullException("from");
      if (to == null)
        throw new System.ArgumentNullException("to");
      
      From = from;
      To = to;
      Overwrite = overwrite;
    }
    
    /// <summary>
    /// Returns false for any object of another runtime type, even a subclass with equal fields.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (object.ReferenceEquals(null, obj)) return false;
      if (object.ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((RdFromTo) obj);
    }
    
    public bool Equals(RdFromTo other)
    {
      if (object.ReferenceEquals(null, other)) return false;
      if (object.ReferenceEquals(this, other)) return true;
      // Compares strings with ==, which is ordinal and case-sensitive, so values that differ only
      // in case are unequal.
      return From == other.From && To == other.To && Overwrite == other.Overwrite;
    }
    
    /// <summary>
    /// Overflow wraps under unchecked. For example, a From hash of 2, a To hash of 3 and Overwrite
    /// true (bool hash 1) give (2*31+3)*31+1 = 2016.
    /// </summary>
    public override int GetHashCode()
    {
      unchecked
      {
        var hash = 0;
        hash = hash*31 + From.GetHashCode();
        hash = hash*31 + To.GetHashCode();
        hash = hash*31 + Overwrite.GetHashCode();
        return hash;
      }
    }
    
    /// <summary>
    /// Prints each of the three fields on its own indented line, labelled with the same names the
    /// constructor parameters use.
    /// </summary>
    public void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("RdFromTo (");
      using (printer.IndentCookie())
      {
        printer.Print("from = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(From, printer); printer.Println();
        printer.Print("to = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(To, printer); printer.Println();
        printer.Print("overwrite = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Overwrite, printer); printer.Println();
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
    /// Reads two strings and then a bool; Write must emit the same sequence.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.RdFromTo> Read = (ctx, reader) => 
    {
      var from = reader.ReadString();
      var to = reader.ReadString();
      var overwrite = reader.ReadBool();
      return new JetBrains.Rider.Model.RdFromTo(from, to, overwrite);
    };
    
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.RdFromTo> Write = (ctx, writer, value) => 
    {
      writer.Write(value.From);
      writer.Write(value.To);
      writer.Write(value.Overwrite);
    };
  }
}
