/*
 * Carries a single enum value, a category, as a request parameter, with value equality, printing
 * and wire transfer. On the wire the enum is a plain Int32: Write casts it down and Read casts the
 * integer back.
 */
using System;
using JetBrains.Platform.RdFramework.Util;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// <p>ProjectModelDumpParams.</p>
  /// </summary>
  public  class ProjectModelDumpParams : JetBrains.Platform.RdFramework.Base.IPrintable, System.IEquatable<ProjectModelDumpParams>
  {
    /// <summary>
    /// Nothing is validated, so any ProjectModelDumpFlags value is stored, including numbers that
    /// match no named member.
    /// </summary>
    public ProjectModelDumpParams(JetBrains.Rider.Model.ProjectModelDumpFlags category)
    {
      Category = category;
    }
    
    public JetBrains.Rider.Model.ProjectModelDumpFlags Category {get; private set;}
    
    //equals trait
    public override System.Boolean Equals(System.Object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((ProjectModelDumpParams) obj);
    }
    public System.Boolean Equals(ProjectModelDumpParams other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // Equality depends only on the category value.
      return Category == other.Category;
    }
    //hash code trait
    public override System.Int32 GetHashCode()
    {
      unchecked
      {
        var hash = 0;
        // The hash is simply the category's integer value; for example, a category whose
        // underlying value is 5 hashes to 0 * 31 + 5 = 5.
        hash = hash * 31 + (Int32)Category;
        return hash;
      }
    }
    public void Print(PrettyPrinter printer)
    {
      printer.Println("ProjectModelDumpParams (");
      using (printer.IndentCookie()) 
      {
        printer.Print("category = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Category, printer); printer.Println();
      }
      printer.Print(")");
    }
    //toString
    public override System.String ToString()
    {
      JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.ProjectModelDumpParams> Read = new JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.ProjectModelDumpParams>((ctx, reader) => 
    {
      // C# allows any integer to be cast to an enum, so an unknown value from the other side is
      // kept rather than rejected.
      JetBrains.Rider.Model.ProjectModelDumpFlags category = (JetBrains.Rider.Model.ProjectModelDumpFlags)reader.ReadInt();
      return new JetBrains.Rider.Model.ProjectModelDumpParams(category);
    }
    );
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.ProjectModelDumpParams> Write = new JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.ProjectModelDumpParams>((ctx, writer, value) => 
    {
      writer.Write((Int32)value.Category);
    }
    );
  }
}
