/*
 * Defines two immutable protocol values used when picking a NuGet package and the projects to
 * apply it to. RdNuGetChoosePackageRequest holds a package id and a version string.
 * RdNuGetSelectedProjects holds a list of ints. Each type reads and writes its fields in
 * declaration order, prints itself in an indented form, and implements value equality with a hash
 * that agrees with it.
 */
namespace JetBrains.Rider.Model {
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using JetBrains.Annotations;
  using JetBrains.DataFlow;
  using JetBrains.Platform.RdFramework;
  using JetBrains.Platform.RdFramework.Base;
  using JetBrains.Platform.RdFramework.Impl;
  using JetBrains.Platform.RdFramework.Util;
  using JetBrains.Platform.RdFramework.Tasks;
  using JetBrains.Util;
  using JetBrains.Util.PersistentMap;
  
  /// <summary>
  /// Protocol model for package choosing.
  /// </summary>
  public class RdNuGetChoosePackageRequest : IEquatable<RdNuGetChoosePackageRequest>, IPrintable {
    /// <summary>
    /// Both strings are required; passing null for either throws ArgumentNullException before any
    /// property is set.
    /// </summary>
    public RdNuGetChoosePackageRequest([NotNull] String packageId, [NotNull] String packageVersion) {
      if (packageId == null) throw new ArgumentNullException("packageId");
      if (packageVersion == null) throw new ArgumentNullException("packageVersion");
      PackageId = packageId;
      PackageVersion = packageVersion;
    }
    [NotNull]
    public String PackageId {get; private set;}
    [NotNull]
    public String PackageVersion {get; private set;}
    public void Print(PrettyPrinter printer) {
      printer.Println("RdNuGetChoosePackageRequest (");
      using (printer.IndentCookie()) {
        printer.Print("packageId = "); PrintableEx.PrintEx(PackageId, printer); printer.Println();
        printer.Print("packageVersion = "); PrintableEx.PrintEx(PackageVersion, printer); printer.Println();
      }
      printer.Print(")");
    }
    /// <summary>
    /// Reads the id string and then the version string. If ReadString yields null for either, the
    /// constructor throws.
    /// </summary>
    public static RdNuGetChoosePackageRequest Read(SerializationCtx ctx, UnsafeReader reader) {
      String packageId = reader.ReadString();
      String packageVersion = reader.ReadString();
      return new RdNuGetChoosePackageRequest(packageId, packageVersion);
    }
    /// <summary>
    /// Writes the id and then the version, the same order Read expects.
    /// </summary>
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdNuGetChoosePackageRequest value) {
      writer.Write(value.PackageId);
      writer.Write(value.PackageVersion);
    }
    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // Requires the exact same runtime type, so subclass instances never compare equal to this
      // class.
      if (obj.GetType() != GetType()) return false;
      return Equals((RdNuGetChoosePackageRequest)obj);
    }
    public bool Equals(RdNuGetChoosePackageRequest other) {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // The == operator on strings compares ordinally, so two ids that differ only in letter case
      // are not equal.
      return PackageId == other.PackageId && PackageVersion == other.PackageVersion;
    }
    /// <summary>
    /// Folds the two string hashes with multiplier 397. For example, if the id hashes to 1 and the
    /// version to 2, the result is (1 * 397) ^ 2 = 399. Swapping the two values usually changes the
    /// hash.
    /// </summary>
    public override int GetHashCode() {
      unchecked {
        int hash = 0;
        hash = (hash * 397) ^ PackageId.GetHashCode();
        hash = (hash * 397) ^ PackageVersion.GetHashCode();
        return hash;
      }
    }
  }
  /// <summary>
  /// Protocol model for choosing projects.
  /// </summary>
  public class RdNuGetSelectedProjects : IEquatable<RdNuGetSelectedProjects>, IPrintable {
    /// <summary>
    /// Stores the given list without copying it, so the caller's later edits change Items, equality
    /// and the hash.
    /// </summary>
    public RdNuGetSelectedProjects([NotNull] List<Int32> items) {
      if (items == null) throw new ArgumentNullException("items");
      Items = items;
    }
    [NotNull]
    public List<Int32> Items {get; private set;}
    public void Print(PrettyPrinter printer) {
      printer.Println("RdNuGetSelectedProjects (");
      using (printer.IndentCookie()) {
        printer.Print("items = "); PrintableEx.PrintEx(Items, printer); printer.Println();
      }
      printer.Print(")");
    }
    /// <summary>
    /// Reads a count and then that many raw ints. Entries are kept as they arrive, including
    /// duplicates and any order.
    /// </summary>
    public static RdNuGetSelectedProjects Read(SerializationCtx ctx, UnsafeReader reader) {
      List<Int32> items = new List<Int32>();
      int itemsAmount = reader.ReadInt();
      // A negative count read from the stream makes this assignment throw
      // ArgumentOutOfRangeException.
      items.Capacity = itemsAmount;
      for (int i = 0; i < itemsAmount; i++) {
        items.Add(reader.ReadInt());
      }
      return new RdNuGetSelectedProjects(items);
    }
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdNuGetSelectedProjects value) {
      writer.Write(value.Items.Count);
      foreach (var element_113 in value.Items) {
        writer.Write(element_113);
      }
    }
    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((RdNuGetSelectedProjects)obj);
    }
    public bool Equals(RdNuGetSelectedProjects other) {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // Equal only when both lists hold the same ints in the same order, so [1, 2] and [2, 1]
      // differ.
      return Items.SequenceEqual(other.Items);
    }
    /// <summary>
    /// The seed is 0, so the result is just the collection hash of Items.
    /// </summary>
    public override int GetHashCode() {
      unchecked {
        int hash = 0;
        hash = (hash * 397) ^ CollectionUtil.GetHashCode(Items);
        return hash;
      }
    }
  }
}
