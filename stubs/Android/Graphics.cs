// Stand-in for Android.Graphics (the host): bitmaps decoded and JPEG-encoded on SkiaSharp.
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public class Bitmap : System.IDisposable
    {
        public enum CompressFormat { Jpeg, Png, Webp }

        readonly SKBitmap bitmap;

        internal Bitmap(SKBitmap bitmap) { this.bitmap = bitmap; }

        public void Dispose() => bitmap.Dispose();

        /// <summary>
        /// Quality goes to SkiaSharp unchecked in this stub, unlike Android, whose compress throws
        /// IllegalArgumentException for a quality outside 0 to 100.
        /// </summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            var skFormat = format == CompressFormat.Jpeg ? SKEncodedImageFormat.Jpeg : format == CompressFormat.Png ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Webp;
            using (var image = SKImage.FromBitmap(bitmap))
            using (var data = image.Encode(skFormat, quality))
            {
                if (data == null) return false;
                data.SaveTo(stream);
                return true;
            }
        }
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            var bitmap = SKBitmap.Decode(new MemoryStream(data, offset, length));
            return bitmap == null ? null : new Bitmap(bitmap);
        }
    }
}
