// Stand-in for the platform's XAML value serializer between a type and text, made of the two conversions (given the
// serializer's context, or a logger).
using System;
using System.Windows.Markup;

namespace JetBrains.Util.Reflection
{
  public class ValueSerializerBase<T> : ValueSerializer
  {
    private readonly Func<IValueSerializerContext, T, string> myToString;
    private readonly Func<IValueSerializerContext, string, T> myFromString;

    public ValueSerializerBase(Func<IValueSerializerContext, T, string> toString, Func<IValueSerializerContext, string, T> fromString)
    {
      myToString = toString;
      myFromString = fromString;
    }

    /// <summary>Made of the two conversions that report to a logger.</summary>
    public ValueSerializerBase(Func<T, ILogger, string> toString, Func<string, ILogger, T> fromString)
      : this((context, value) => toString(value, Logging.Logger.GetLogger(typeof(T))), (context, text) => fromString(text, Logging.Logger.GetLogger(typeof(T))))
    {
    }

    public override bool CanConvertToString(object value, IValueSerializerContext context) => value is T;

    public override bool CanConvertFromString(string value, IValueSerializerContext context) => true;

    public override string ConvertToString(object value, IValueSerializerContext context) => myToString(context, (T) value);

    public override object ConvertFromString(string value, IValueSerializerContext context) => myFromString(context, value);
  }
}
