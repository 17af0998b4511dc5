// Stand-in for the product's value of an attribute's argument: a constant, a type (typeof) or an array of values.
namespace JetBrains.MelbeTra.Psi
{
  public class AttributeValue
  {
    /// <summary>A type given as the value.</summary>
    public AttributeValue(IType typeValue)
    {
      TypeValue = typeValue;
    }

    /// <summary>An array of values of the array type.</summary>
    public AttributeValue(IArrayType arrayType, AttributeValue[] arrayValue)
    {
      ArrayType = arrayType;
      ArrayValue = arrayValue;
    }

    /// <summary>A constant.</summary>
    public AttributeValue(object constantValue)
    {
      ConstantValue = constantValue;
    }

    public IType TypeValue { get; }

    public bool IsType => TypeValue != null;

    public IArrayType ArrayType { get; }

    public AttributeValue[] ArrayValue { get; }

    public bool IsArray => ArrayValue != null;

    public object ConstantValue { get; }
  }
}
