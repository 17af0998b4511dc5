// Stand-in for the command-line mapper's formatter of an option's name as the user writes it.
using System.Linq.Expressions;

namespace JetBrains.Util.CommandLineMapper
{
  public interface IOptionFormatter
  {
    /// <summary>The name of the option that the expression reads, such as "--output-file".</summary>
    string FormatName(LambdaExpression option);
  }
}
