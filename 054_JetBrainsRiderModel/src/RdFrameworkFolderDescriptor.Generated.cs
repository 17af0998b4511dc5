/*
 * Describes a framework folder item in the project model by the name and location it inherits from
 * RdProjectModelItemDescriptor. It adds value equality over those two fields and a matching hash
 * code. Print and ToString render both fields, and the Read and Write delegates move name, then
 * location.
 */
namespace JetBrains.Rider.Model
{
  public class RdFrameworkFolderDescriptor : JetBrains.Rider.Model.RdProjectModelItemDescriptor
  {
    public RdFrameworkFolderDescriptor([JetBrains.Annotations.NotNull] string name, [JetBrains.Annotations.NotNull] JetBrains.Rider.Model.RdProjectModelItemLocation location
    ) : base(name, location)
    {
    }
    
    /// <summary>
    /// Returns false for an object of a different runtime type, even a base descriptor or another
    /// subclass with the same name and location.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (object.ReferenceEquals(null, obj)) return false;
      if (object.ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((RdFrameworkFolderDescriptor) obj);
    }
    
    public bool Equals(RdFrameworkFolderDescriptor other)
    {
      if (object.ReferenceEquals(null, other)) return false;
      if (object.ReferenceEquals(this, other)) return true;
      // Compares Name with the string operator, which is ordinal and case-sensitive. Location is
      // compared through object.Equals, so its own Equals decides.
      return Name == other.Name && object.Equals(Location, other.Location);
    }
    
    /// <summary>
    /// Combines the same two fields Equals compares, so equal descriptors hash alike. For example,
    /// hash codes 5 and 7 give (0*31+5)*31+7 = 162; unchecked lets larger values wrap instead of
    /// throwing.
    /// </summary>
    public override int GetHashCode()
    {
      unchecked
      {
        var hash = 0;
        hash = hash*31 + Name.GetHashCode();
        hash = hash*31 + Location.GetHashCode();
        return hash;
      }
    }
    
    public void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("RdFrameworkFolderDescriptor (");
      using (printer.IndentCookie())
      {
        printer.Print("name = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Name, printer); printer.Println();
        printer.Print("location = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Location, printer); printer.Println();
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
    /// Reads the name and then the location, which must match the order Write uses.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.RdFrameworkFolderDescriptor> Read = (ctx, reader) => 
    {
      var name = reader.ReadString();
      var location = JetBrains.Rider.Model.RdProjectModelItemLocation.Read(ctx, reader);
      return new JetBrains.Rider.Model.RdFrameworkFolderDescriptor(name, location);
    };
    
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.RdFrameworkFolderDescriptor> Write = (ctx, writer, value) => 
    {
      writer.Write(value.Name);
      JetBrains.Rider.Model.RdProjectModelItemLocation.Write(ctx, writer, value.Location);
    };
  }
}
