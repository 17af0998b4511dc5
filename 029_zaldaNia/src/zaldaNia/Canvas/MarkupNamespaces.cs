/*
 * Holds XML namespace identifiers and the prefixes used for them in markup, as string constants
 * paired by name. They are const, so their values are compiled into each caller, and changing one
 * means recompiling the code that uses it.
 */
using System.Security;
using System.Windows;

namespace zaldaNia.Canvas
{
    public static class MarkupNamespaces
    {
        public const string BelsaLixXamlNS = "http://www.zaldania.com/xml/jalsatro-wpf/2.0/xaml";
        public const string BelsaLixXamlPrefix = "ywpf";
        public const string JalsatroCommonNS = "http://www.zaldania.com/xml/jalsatro-common/2.0";
        public const string JalsatroCommonPrefix = "y";
        public const string JalsatroCommonXamlNS = "http://www.zaldania.com/xml/jalsatro-graphml/1.0";
        public const string JalsatroCommonXamlPrefix = "ygraphml";
        public const string JalsatroPrimitivesMarkupPrefix = "sys";
        public const string JalsatroPrimitivesMarkupNS = "http://www.zaldania.com/xml/jalsatro-common/markup/primitives/2.0";
        public const string JalsatroCommonMarkupNS = "http://www.zaldania.com/xml/jalsatro-common/markup/2.0";
        public const string JalsatroCommonMarkupPrefix = "x";
    }
}
