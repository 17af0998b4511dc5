using System;
using System.Collections.Generic;
using System.Reflection;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
  /// <summary>
  /// Writes a pen, brush or other material that is the value of a static member of a known
  /// holder type (the predefined pens and brushes) as a reference to that member.
  /// </summary>
  public class MaterialSerializer
  {
    private readonly Dictionary<Type, Type[]> holders = new Dictionary<Type, Type[]>();

    /// <summary>Registers the types whose static members hold the predefined values of <paramref name="materialType"/>.</summary>
    public void RegisterImplementationTypes([NotNull] Type materialType, [NotNull] Type[] holderTypes)
    {
      holders[materialType] = holderTypes;
    }

    /// <summary>The static property or field of a holder type whose value is <paramref name="value"/>, or <c>null</c>.</summary>
    [CanBeNull]
    public MemberInfo GetMember([CanBeNull] object value)
    {
      if (value == null)
      {
        return null;
      }
      foreach (KeyValuePair<Type, Type[]> entry in holders)
      {
        if (!entry.Key.IsInstanceOfType(value))
        {
          continue;
        }
        foreach (Type holder in entry.Value)
        {
          foreach (PropertyInfo property in holder.GetProperties(BindingFlags.Public | BindingFlags.Static))
          {
            if (property.GetIndexParameters().Length == 0 && ReferenceEquals(property.GetValue(null, null), value))
            {
              return property;
            }
          }
          foreach (FieldInfo field in holder.GetFields(BindingFlags.Public | BindingFlags.Static))
          {
            if (ReferenceEquals(field.GetValue(null), value))
            {
              return field;
            }
          }
        }
      }
      return null;
    }

    /// <summary>Writes an item that is a predefined material as the static member that holds it.</summary>
    public void OnSerializing(object sender, [NotNull] SerializingEventArgs e)
    {
      MemberInfo member = GetMember(e.Item);
      if (member != null)
      {
        GraphMLWriterExtensions.Serialize(e.Context, StaticExtensionFactory.Create(member));
        e.Handled = true;
      }
    }
  }
}
