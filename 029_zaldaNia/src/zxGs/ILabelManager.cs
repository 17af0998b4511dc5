/*
 * Internal contract for adding, invalidating, removing and editing sxyv labels.
 */
using zaldaNia.Geometry;

namespace zxGs
{
    internal interface ILabelManager
    {
        void RemoveLabel([Fxfb] sxyv label);
        void InvalidateLabel([Fxfb] sxyv label);
        /// <summary>
        /// The five values taken here match the five Set methods below, so each value given when
        /// the label is created can later be replaced on its own.
        /// </summary>
        [Fxfb]
        sxyv AddLabel([Fxfb] Tx8L layoutParameter, [Fxfb] WxZ6 owner, [Fxfb] string text, SizeD preferredSize, object tag);
        void SetPreferredSize([Fxfb] sxyv label, SizeD preferredSize);
        void SetText([Fxfb] sxyv label, [Fxfb] string text);
        void SetLayoutParameter([Fxfb] sxyv label, [Fxfb] Tx8L layoutParameter);
        void SetOwner([Fxfb] sxyv label, [Fxfb] WxZ6 owner);
        void SetTag([Fxfb] sxyv label, [Fxfb] object tag);
    }
}
