using System.Collections;

namespace zaldaNia.jalsaTro.UI.PortLocationModels{
    /// <summary>
    /// Provides a collection of <see cref="zaldaNia.jalsaTro.UI.Model.IPortLocationModelParameter"/> for different
    /// <see cref="zaldaNia.jalsaTro.UI.Model.IPort"/>s and allows to add further ones. 
    /// </summary>
    public sealed class CompositePortLocationModel : 
                                            zaldaNia.jalsaTro.UI.Model.IPortLocationModel,
                                            System.Collections.Generic.IEnumerable<zaldaNia.jalsaTro.UI.Model.IPortLocationModelParameter>,
                                            zaldaNia.jalsaTro.UI.Input.IPortParameterProvider{
        /// <seealso cref="global::zaldaNia.jalsaTro.UI.Model.IPortLocationModel.Lookup"/>
        /// <filterpriority>1</filterpriority>
        public object Lookup(
            System.Type type)
        {
            // IPortParameterProvider is the only service offered; every other type gives null.
            return type == typeof (zaldaNia.jalsaTro.UI.Input.IPortParameterProvider) ? this : null;
        }
        private readonly zaldaNia.Support.CovariantEnumerable<DelegatingPortLocationParameter, zaldaNia.jalsaTro.UI.Model.IPortLocationModelParameter> parametersView;
        readonly System.Collections.Generic.List<CompositePortLocationModel.DelegatingPortLocationParameter> parameterList =
            new System.Collections.Generic.List<CompositePortLocationModel.DelegatingPortLocationParameter>();
        
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public CompositePortLocationModel()
        {
            parametersView = new zaldaNia.Support.CovariantEnumerable<zaldaNia.jalsaTro.UI.PortLocationModels.CompositePortLocationModel.DelegatingPortLocationParameter, zaldaNia.jalsaTro.UI.Model.IPortLocationModelParameter>(parameterList);

        }

        /// <summary>
        /// Determines the location of the specified port.
        /// </summary>
        /// <seealso cref="global::zaldaNia.jalsaTro.UI.Model.IPortLocationModel.GetLocation"/>
        /// <filterpriority>1</filterpriority>
        public zaldaNia.Canvas.Geometry.Structs.PointD GetLocation(
            zaldaNia.jalsaTro.UI.Model.IPort port, 
            zaldaNia.jalsaTro.UI.Model.IPortLocationModelParameter parameter)
        {
            CompositePortLocationModel.DelegatingPortLocationParameter wrap = parameter as CompositePortLocationModel.DelegatingPortLocationParameter;
            // Only parameters wrapped by AddParameter2 carry a delegate. Any other parameter
            // throws, even one the wrapped model would accept.
            if (wrap == null) throw new System.ArgumentOutOfRangeException("parameter", "Parameter has not been created using AddParameter()");
            return wrap.ResolveLocation(port);
        }
        /// <summary>
        /// Adds the given parameter to this model.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>A parameter of this model that delegates to the given one.</returns>
        [global::zaldaNia.Support.Annotations.NotNull]
        public zaldaNia.jalsaTro.UI.Model.IPortLocationModelParameter AddParameter2(
            [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Model.IPortLocationModelParameter parameter)
        {
            // Always wraps and appends. Adding the same parameter twice yields two distinct
            // wrappers, and both appear in Parameters.
            CompositePortLocationModel.DelegatingPortLocationParameter l = new DelegatingPortLocationParameter(parameter, this);
            parameterList.Add(l);
            return l;
        }
        /// <summary>
        /// Gets the <see cref="Model.IPortLocationModelParameter"/> created by calling <see cref="AddParameter2"/>.
        /// </summary>
        [global::zaldaNia.Support.Annotations.NotNull]
        public System.Collections.Generic.IEnumerable<Model.IPortLocationModelParameter> Parameters
        {
            get { return parametersView;}
        }

        /// <summary>
        /// Convenient method that computes the parameter with the closest location for a given tentative location and port.
        /// </summary>
        /// <remarks>
        /// This method enumerates all <see cref="Parameters">parameters</see> that support <paramref name="portOwner"/>
        /// and returns the one that yields the closest location to <paramref name="location"/>.
        /// </remarks>
        /// <returns>The parameter with the closest location for a given tentative location and port.</returns>
        public zaldaNia.jalsaTro.UI.Model.IPortLocationModelParameter CreateParameter(
            zaldaNia.jalsaTro.UI.Model.IPortOwner portOwner,
            zaldaNia.Canvas.Geometry.Structs.PointD location)
        {
            // An empty model cannot pick a nearest parameter.
            if (parameterList.Count == 0) throw new System.NotSupportedException("This model has not been initialized with generic parameters, yet.");
            // If no parameter supports portOwner, the first one is returned unchecked.
            DelegatingPortLocationParameter best = parameterList[0];
            // One temporary port is reused. Each candidate is swapped in to compute its location.
            zaldaNia.jalsaTro.UI.Model.Port port = new zaldaNia.jalsaTro.UI.Model.Port(zaldaNia.Support.Lookups.Empty, best, portOwner);
            double delta = System.Double.PositiveInfinity;
            foreach (DelegatingPortLocationParameter plmp in parameterList) {
                if (!plmp.Supports(portOwner)) continue;
                port.LocationModelParameter = plmp;
                double lm =
                        (zaldaNia.Support.Extensions.PointExtensions.ToPointD(port.Location) - location).SquaredVectorLength;
                // The strict comparison keeps the earliest parameter on a tie, and a NaN distance
                // never wins.
                if (!(lm < delta)) continue;
                delta = lm;
                best = plmp;
                // An exact hit cannot be beaten, so the search stops there.
                if (lm == 0) break;
            }
            return best;
        }

    	/// <seealso cref="global::zaldaNia.jalsaTro.UI.Model.IPortLocationModel.GetContext"/>
    	/// <filterpriority>1</filterpriority>
    	public zaldaNia.Support.ILookupSource GetContext(zaldaNia.jalsaTro.UI.Model.IPort port, zaldaNia.jalsaTro.UI.Model.IPortLocationModelParameter parameter)
    	{
    		return zaldaNia.Support.Lookups.Empty;
    	}

        /// <summary>
        /// Adds the specified port location model parameter to the end of the collection.
        /// </summary>
        /// <param name="portLocationModelParameter">The port location model parameter.</param>
        public void Add([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Model.IPortLocationModelParameter portLocationModelParameter)
        {
            AddParameter2(portLocationModelParameter);
        }
        
        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        System.Collections.Generic.IEnumerator<zaldaNia.jalsaTro.UI.Model.IPortLocationModelParameter> System.Collections.Generic.IEnumerable<zaldaNia.jalsaTro.UI.Model.IPortLocationModelParameter>.GetEnumerator()
        {
            return this.Parameters.GetEnumerator();
        }
        
        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.Parameters.GetEnumerator();
        }

        /// <seealso cref="global::zaldaNia.jalsaTro.UI.Input.IPortParameterProvider.GetParameters"/>
        /// <filterpriority>1</filterpriority>
        System.Collections.Generic.IEnumerable<zaldaNia.jalsaTro.UI.Model.IPortLocationModelParameter> zaldaNia.jalsaTro.UI.Input.IPortParameterProvider.GetParameters(
            zaldaNia.jalsaTro.UI.Model.IPort port, 
            zaldaNia.jalsaTro.UI.Model.IPortLocationModel model)
        {
            // Yields nothing for any model that is not a CompositePortLocationModel.
            if (model is zaldaNia.jalsaTro.UI.PortLocationModels.CompositePortLocationModel) {
                foreach (zaldaNia.jalsaTro.UI.Model.IPortLocationModelParameter i in this.Parameters) {
                    if (i.Supports(port.Owner)) {
                        yield return i;
                    }
                }
            }
        }

        internal sealed class DelegatingPortLocationParameter : zaldaNia.jalsaTro.UI.Model.IPortLocationModelParameter {
            private readonly zaldaNia.jalsaTro.UI.Model.IPortLocationModelParameter wrappedParameter;
            readonly zaldaNia.jalsaTro.UI.PortLocationModels.CompositePortLocationModel owningModel;

            internal DelegatingPortLocationParameter(zaldaNia.jalsaTro.UI.Model.IPortLocationModelParameter parameter, zaldaNia.jalsaTro.UI.PortLocationModels.CompositePortLocationModel model){
                this.wrappedParameter=parameter;
                this.owningModel=model;
            }
            public new object Clone(){
                return this;
            }
            public zaldaNia.jalsaTro.UI.Model.IPortLocationModel Model{
                get{return owningModel;}
            }
            public bool Supports(zaldaNia.jalsaTro.UI.Model.IPortOwner portOwner){
                return this.wrappedParameter.Supports(portOwner);
            }
            internal zaldaNia.Canvas.Geometry.Structs.PointD ResolveLocation(zaldaNia.jalsaTro.UI.Model.IPort port){
                // The location comes from the wrapped parameter's own model; the composite never
                // computes positions itself.
                return this.wrappedParameter.Model.GetLocation(port, this.wrappedParameter);
            }
        }
    }
}
