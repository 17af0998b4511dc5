using System.Drawing;

namespace Amy
{
    /// <summary>
    /// The pictures beside each message in the conversation: a small square in a colour of its own
    /// for the user and for Amy.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap User => Square(Color.SteelBlue);

        internal static Bitmap Amy => Square(Color.SeaGreen);

        private static Bitmap Square(Color color)
        {
            var picture = new Bitmap(24, 24);
            using (var graphics = Graphics.FromImage(picture))
            {
                graphics.Clear(color);
            }
            return picture;
        }
    }
}
