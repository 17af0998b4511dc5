/*
 * Provides one shared label style whose renderer is always VoidLabelStyleRenderer.Instance. The
 * private constructor means no other instance can be created, so Instance is the only object of
 * this class.
 */
namespace zaldaNia.Graph.Styles {
    using System;
    using System.Reflection;
    using System.Xml.Serialization;
    using zaldaNia.Geometry;
    using zaldaNia.GraphML;
    using zaldaNia.Graph;
    using zxGs;

    [SingletonSerialization, GraphML(Name = "VoidLabelStyle", XmlNamespace = "http://www.zaldania.com/xml/jalsatro-common/3.0"), Obfuscation(Exclude = true, StripAfterObfuscation=false, ApplyToMembers = false)]
    public sealed class VoidLabelStyle : WxZ6, ICloneable {
        [GraphML(Name = "Instance"), Fxfb, Obfuscation(Exclude = true, StripAfterObfuscation=false)]
        public static readonly VoidLabelStyle Instance = new VoidLabelStyle();

        private VoidLabelStyle() {
        }

        public bxTa Renderer {
            get {
                return VoidLabelStyleRenderer.Instance;
            }
        }

        /// <summary>
        /// Returning this instead of a copy keeps the singleton unique, so a clone is
        /// reference-equal to Instance.
        /// </summary>
        public object Clone() {
            return this;
        }
    }
}
