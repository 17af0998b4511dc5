/*
 * Port defaults mirror the label defaults. Style and location model parameter each exist as a
 * stored property and as a Create method that receives the port owner, and each has its own
 * Share...Instance flag. AutoCleanup is a separate flag.
 */
using System.Windows;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
    public interface IPortDefaults
    {
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.UI.Drawing.IPortStyle Style
        {
            get; set;
        }

        bool AutoCleanup
        {
            get; set;
        }

        bool ShareStyleInstance
        {
            get; set;
        }

        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.UI.Drawing.IPortStyle CreateStyle([zaldaNia.Support.Annotations.NotNull] IPortOwner owner);

        [zaldaNia.Support.Annotations.NotNull]
        IPortLocationModelParameter LocationModelParameter
        {
            get; set;
        }

        bool ShareLocationModelParameterInstance
        {
            get; set;
        }

        /// <summary>
        /// Takes the owner, which a parameter can be checked against with
        /// IPortLocationModelParameter.Supports.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        IPortLocationModelParameter CreateLocationModelParameter([zaldaNia.Support.Annotations.NotNull] IPortOwner owner);
    }
}
