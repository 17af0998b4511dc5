/*
 * Returns the parameter bag unchanged unless an "xml" path parameter is present. In that case it
 * wraps the bag, that path and the same path converter and message writer in an XmlParametersBag.
 */
using JetBrains.dotCover.ConsoleRunner.Backend.Commands;
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters;
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Bag;
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Standard;

namespace JetBrains.dotCover.DotnetDotCover.dotCover
{
    internal static class DotnetDotCoverXmlParameter
    {
        public static IParametersBag ReadXml(IParametersBag bag, PathConverter pathConverter, IMessageWriter messageWriter)
        {
            var xmlParamPath = new PathParameter(bag, pathConverter, "xml");
            if (!xmlParamPath.HasValue) return bag;
            return new XmlParametersBag(bag, xmlParamPath.Value, messageWriter, pathConverter);
        }
    }
}
