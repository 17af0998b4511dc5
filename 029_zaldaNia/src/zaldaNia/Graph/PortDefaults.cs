/*
 * Holds the defaults a graph gives new ports: a style, a location parameter and label defaults,
 * none of which may be set to null. GetStyle and GetLocationParameter return either the stored
 * object itself or a clone of it, chosen by the matching share flag. While sharing is on, later
 * changes to a stored object show on every port that received it. The GraphML attributes give each
 * property its name.
 */
namespace zaldaNia.Graph {
    using System;
    using System.Reflection;
    using System.ComponentModel;
    using zaldaNia.GraphML;
    using zaldaNia.Graph.LabelModels;
    using zaldaNia.Graph.Styles;
    using zaldaNia.Geometry;

    [Obfuscation(StripAfterObfuscation=false, Exclude=true, ApplyToMembers=false)]
    [GraphML(Name="PortDefaults")]
    public class PortDefaults : IPortDefaults {
        private IPortLocationModelParameter locationParameter;
        private IPortStyle style;
        private ILabelDefaults labels;
        /// <summary>
        /// All three flags start true, matching their DefaultValue attributes, so by default every
        /// port receives the same stored instances.
        /// </summary>
        private bool shareLocationParameterInstance = true;
        private bool autoCleanUp = true;
        private bool shareStyleInstance = true;
        
        public PortDefaults() {
            // Every field is given a non-null value here and the setters throw on null, so the
            // getters never return null.
            style = zaldaNia.Graph.Styles.VoidPortStyle.Instance;
            locationParameter = new FreePortLocationModel().CreateFreeLocationParameter(PointD.Origin);
            labels = new LabelDefaults {
                LayoutParameter = zaldaNia.Graph.LabelModels.FreePortLabelModel.Instance.CreateParameter(new PointD(0, 1), new PointD(.5, 1), PointD.Origin, 0)
            };
        }
        
        [GraphML(Name="Labels")]
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public ILabelDefaults Labels {
            get {
                return labels;
            }
            set {
                if( value == null ) {
                    throw new System.ArgumentNullException();
                }
                labels = value;
            }
        }
        /// <summary>
        /// Only stored here; nothing in this class reads it.
        /// </summary>
        [GraphML(Name="AutoCleanup")]
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        [DefaultValue(true)]
        public bool AutoCleanUp {
            get {
                return autoCleanUp;
            }
            set {
                autoCleanUp = value;
            }
        }
        /// <summary>
        /// The port argument is not used; the result depends only on ShareStyleInstance, through
        /// the parameterless GetStyle.
        /// </summary>
        public virtual IPortStyle GetStyle(IPort port) {
            return GetStyle();
        }
        
        [GraphML(Name="LocationParameter")]
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public IPortLocationModelParameter LocationParameter {
            get {
                return locationParameter;
            }
            set {
                if (value == null){
                    throw new System.ArgumentNullException();
                }
                locationParameter = value;
            }
        }

        /// <summary>
        /// The port argument is not used. With sharing off, each call returns a fresh clone, so one
        /// port's parameter can change without affecting another's. The cast requires Clone to
        /// return an IPortLocationModelParameter.
        /// </summary>
        public virtual IPortLocationModelParameter GetLocationParameter(IPort port) {
            if (ShareLocationParameterInstance) {
                return locationParameter;
            }
            return (IPortLocationModelParameter) locationParameter.Clone();
        }
        [GraphML(Name="ShareLocationParameterInstance")]
        [DefaultValue(true)]
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public bool ShareLocationParameterInstance {
            get {
                return shareLocationParameterInstance;
            }
            set {
                shareLocationParameterInstance = value;
            }
        }
        
        [GraphML(Name="Style")]
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public IPortStyle Style {
            get {
                return style;
            }
            set {
                if (value == null){
                    throw new System.ArgumentNullException();
                }
                style = value;
            }
        }

        [GraphML(Name="ShareStyleInstance")]
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        [DefaultValue(true)]
        public bool ShareStyleInstance {
            get {
                return shareStyleInstance;
            }
            set {
                shareStyleInstance = value;
            }
        }
        
        [LegacyMember]
        public virtual IPortStyle GetStyle() {
            // Reads the field, while the clone path goes through the Style property; both see the
            // same object, because that getter returns the field.
            if (!shareStyleInstance) {
                return (IPortStyle) Style.Clone();
            }
            return Style;
        }
    }
}
