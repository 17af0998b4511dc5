using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Markup;
using System.Reflection;

namespace zaldaNia.jalsaTro.GraphML.Markup {
  ///<summary>
  /// A markup extension to create generic lists without specifying the actual type argument for the outer element.
  ///</summary>
  /// <remarks>
  /// This class is used to work around the impediment to use generic types in XAML markup. XAML is able to
  /// instantiate and fill arbitrary classes that implement <see cref="IList"/>, however when
  /// using a generic class the type parameter can not be set up automatically.
  /// </remarks>
  [ContentProperty("Items")]
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public class GenericListExtension : MarkupExtension {
    /// <summary>
    /// When the type changes, this is briefly set to null and then recreated lazily by Items.
    /// </summary>
    private IList items;
    private Type type;

    /// <summary>
    /// Constructs a new instance with the type parameter of the generic class set to
    /// <paramref name="typeArgument"/>
    /// </summary>
    /// <param name="typeArgument">The type argument of the list.</param>
    public GenericListExtension(Type typeArgument) {
      type = typeArgument;
      // Created eagerly, so ProvideValue returns a list even when Items is never read.
      items = CreateInstance(type);
    }

    /// <summary>
    /// Constructs a new instance with the type parameter of the generic class set to
    /// <paramref name="typeArgument"/> and fills the entries with the items of the given
    /// <paramref name="enumerable"/>.
    /// </summary>
    /// <param name="enumerable">The items to add to the list.</param>
    /// <param name="typeArgument">The type argument of the list.</param>
    public GenericListExtension(IEnumerable enumerable, Type typeArgument) : this(typeArgument) {
      foreach(object o in enumerable) {
        items.Add(o);
      }
    }

    ///<summary>
    ///  Constructs a new instance for a list of <see cref="object"/>s. 
    ///</summary>
    public GenericListExtension() : this(typeof(object)) {
      
    }

    /// <summary>
    /// Returns the collection of items to which child elements will be added.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public IList Items {
      get {
        if(items == null) {
          items = CreateInstance(type);
        }
        return items;
      }
    }

    private IList CreateInstance(Type t) {
      Type typeArg = GetListType(t);
      // The true argument lets non-public parameterless constructors be used. If an override of
      // GetListType returns a type that is not an IList, this gives null.
      object list = Activator.CreateInstance(typeArg, true);
      return list as IList;
    }

    /// <summary>
    /// Gets or sets the type argument for the list.
    /// </summary>
    /// <value> The type of the list. </value>
    [zaldaNia.jalsaTro.GraphML.Writer.GraphML(Shareable = zaldaNia.jalsaTro.GraphML.Xaml.GraphMLSharingMode.Never, WriteAsAttribute = zaldaNia.jalsaTro.GraphML.Xaml.XamlAttributeWriteMode.Always)]
    public Type Type {
      get { return type; }
      // Existing items are moved into a new list of the new type, and each Add can throw if an
      // item does not fit the new element type.
      set {
        type = value;
        if(items != null) {
          IList oldItems = items;
          items = null;
          CopyOldItems(oldItems);
        }
      }
    }

    ///<summary>
    ///  Callback method called by <see cref="Type"/> when the type property changes. 
    ///</summary>
    ///<param name="oldItems">The list of items that have previously been in the list.</param>
    protected virtual void CopyOldItems(IList oldItems) {
      // Reading Items here creates the new list for the current type.
      IList newItems = Items;
      for(int i = 0; i < oldItems.Count; i++) {
        newItems.Add(oldItems[i]);
      }
    }

    /// <summary>
    /// Computes an applicable type for a generic list for the given type argument.
    /// </summary>
    /// <param name="typeArgument">The type argument of the list.</param>
    /// <returns>The generic list type.</returns>
    protected virtual Type GetListType(Type typeArgument) {
      return typeof (List<>).MakeGenericType(typeArgument);
    }

    /// <summary>
    /// Returns the list holding the <see cref="Items"/>.
    /// </summary>
    /// <param name="serviceProvider">The service provider.</param>
    ///<returns>
    /// The list holding the <see cref="Items"/>.
    ///</returns>
    public override Object ProvideValue(IServiceProvider serviceProvider) {
      // The same list instance is returned on every call, so all consumers share it.
      return items;
    }
  }
}
