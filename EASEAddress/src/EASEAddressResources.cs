using System.Drawing;

namespace EASE.Address
{
    /// <summary>
    /// The application's images. The splash image is a blank placeholder, 510 x 370.
    /// </summary>
    internal static class EASEAddressResources
    {
        internal static Bitmap SplashImage
        {
            get
            {
                var bitmap = new Bitmap(510, 370);
                using (var g = Graphics.FromImage(bitmap)) g.Clear(Color.White);
                return bitmap;
            }
        }
    }
}
