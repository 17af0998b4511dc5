using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// Describes the location of a port with respect to an <see cref="IPortLocationModel"/>.
    /// </summary>
    public interface IPortLocationModelParameter : System.ICloneable
    {
        /// <summary>
        /// Never null, so a parameter can always reach the model that interprets it.
        /// </summary>
        [NotNull]
        IPortLocationModel Model
        {
            get;
        }

        /// <summary>
        /// The owner must not be null. Query this before applying the parameter to a port of that
        /// owner.
        /// </summary>
        bool Supports([NotNull] IPortOwner portOwner);
    }
}
