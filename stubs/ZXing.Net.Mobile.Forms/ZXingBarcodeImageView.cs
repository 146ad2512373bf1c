// Stands in for ZXing.Net.Mobile.Forms: the barcode is drawn by ZXing.Net and shown as a bitmap image.
using System.IO;
using Xamarin.Forms;
using ZXing.Common;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingBarcodeImageView : Image
    {
        public static readonly BindableProperty BarcodeValueProperty =
            BindableProperty.Create(nameof(BarcodeValue), typeof(string), typeof(ZXingBarcodeImageView), propertyChanged: Redraw);

        public static readonly BindableProperty BarcodeFormatProperty =
            BindableProperty.Create(nameof(BarcodeFormat), typeof(BarcodeFormat), typeof(ZXingBarcodeImageView), BarcodeFormat.QR_CODE, propertyChanged: Redraw);

        public static readonly BindableProperty BarcodeOptionsProperty =
            BindableProperty.Create(nameof(BarcodeOptions), typeof(EncodingOptions), typeof(ZXingBarcodeImageView), propertyChanged: Redraw);

        public string BarcodeValue
        {
            get => (string)GetValue(BarcodeValueProperty);
            set => SetValue(BarcodeValueProperty, value);
        }

        public BarcodeFormat BarcodeFormat
        {
            get => (BarcodeFormat)GetValue(BarcodeFormatProperty);
            set => SetValue(BarcodeFormatProperty, value);
        }

        public EncodingOptions BarcodeOptions
        {
            get => (EncodingOptions)GetValue(BarcodeOptionsProperty);
            set => SetValue(BarcodeOptionsProperty, value);
        }

        private static void Redraw(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (ZXingBarcodeImageView)bindable;
            if (string.IsNullOrEmpty(view.BarcodeValue))
            {
                view.Source = null;
                return;
            }
            var writer = new BarcodeWriterPixelData { Format = view.BarcodeFormat, Options = view.BarcodeOptions ?? new EncodingOptions { Width = 100, Height = 100 } };
            var pixels = writer.Write(view.BarcodeValue);
            byte[] bitmap = ToBitmap(pixels.Pixels, pixels.Width, pixels.Height);
            view.Source = ImageSource.FromStream(() => new MemoryStream(bitmap));
        }

        private static byte[] ToBitmap(byte[] bgra, int width, int height)
        {
            int stride = (width * 3 + 3) & ~3;
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write((byte)'B');
            writer.Write((byte)'M');
            writer.Write(54 + stride * height);
            writer.Write(0);
            writer.Write(54);
            writer.Write(40);
            writer.Write(width);
            writer.Write(height);
            writer.Write((short)1);
            writer.Write((short)24);
            writer.Write(0);
            writer.Write(stride * height);
            writer.Write(2835);
            writer.Write(2835);
            writer.Write(0);
            writer.Write(0);
            for (int y = height - 1; y >= 0; y--)
            {
                for (int x = 0; x < width; x++)
                {
                    writer.Write(bgra, (y * width + x) * 4, 3);
                }
                writer.Write(new byte[stride - width * 3]);
            }
            return stream.ToArray();
        }
    }
}
