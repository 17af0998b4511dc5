namespace zaldaNia.jalsaTro.GraphML.Writer
{
    /// <summary>
    ///  Add this attribute to your deserializable class to indicate, that all its instances
    ///  shall be singletons (in the sense of being reference equal)
    /// 
    ///  Also this annotation can be used to specify for which container types (Graph, XGraph, timeseries,...)
    ///  a singleton instance is written into the GraphML document.
    ///  
    ///  Hence it is possible to have e.g. a singleton LabelModel that writes itself into a reasonable
    ///  Graph instance, but doesn't pollute the namespace of a Timeseries 
    /// 
    /// </summary>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, ApplyToMembers = true, Exclude = true)]
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class SingletonSerializationAttribute : System.Attribute
    {
        /// <summary>
        /// Null when the property is never set.
        /// </summary>
        private System.Type[] containerTypes;

        /// <summary>
        /// The container types for which the singleton instance is written.
        /// </summary>
        public System.Type[] ContainerTypes
        {
            get { return containerTypes; }
            set { containerTypes = value; }
        }
    }
}
