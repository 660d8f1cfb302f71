/*
 * Turns a WPF element into a PNG file and can trim its blank border. RenderToPng runs on the UI
 * dispatcher: it refreshes layout, paints the element through a VisualBrush into a
 * RenderTargetBitmap scaled to the requested DPI, saves it with the extension forced to .png and
 * returns that path. Cropping reopens the file with System.Drawing, finds the outermost rows and
 * columns holding non-blank pixels, and replaces the file with the cropped copy.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System;

namespace BridgeVarGen.Services.Reports
{
    public class UIRenderService
    {
        public string RenderToPng(FrameworkElement element, string path, double dpi, bool removeWhiteSpaces)
        {
            return Application.Current.Dispatcher.Invoke(() =>
            {
                PrepareLayout(element);
                var bitmap = CreateBitmap(element, dpi);
                SaveBitmap(bitmap, path);
                // SaveBitmap changed the extension only on its own copy of the path, so this keeps
                // the returned path and the crop on the written file; for example chart.jpg
                // becomes chart.png.
                path = EnsurePng(path);
                if (removeWhiteSpaces == true)
                    CropWhitespace(path);
                return path;
            });
        }

        private void PrepareLayout(FrameworkElement element)
        {
            element.UpdateLayout();

            // An explicit Width or Height wins; otherwise the current actual size is used, so the
            // element is re-measured at its present size.
            var descriedSize = new Size(
                double.IsNaN(element.Width) ? element.ActualWidth : element.Width,
                double.IsNaN(element.Height) ? element.ActualHeight : element.Height);

            element.Measure(descriedSize);
            element.UpdateLayout();
        }

        private RenderTargetBitmap CreateBitmap(FrameworkElement element, double dpi)
        {
            // Device-independent units are 1/96 inch; at 192 DPI the scale is 2, so a 300 by 200
            // element becomes a 600 by 400 pixel bitmap tagged 192 DPI.
            double scale = dpi / 96.0;
            int width = (int)element.ActualWidth;
            int height = (int)element.ActualHeight;

            // Sizes are truncated to whole units, so an element smaller than 1 unit in either
            // direction throws here.
            if (width <= 0 || height <= 0)
                throw new InvalidOperationException("Element has invalid size");

            var bitmap = new RenderTargetBitmap(
                (int)(width * scale),
                (int)(height * scale),
                dpi,
                dpi,
                PixelFormats.Pbgra32);

            var drawingVisual = new DrawingVisual();

            using (var context = drawingVisual.RenderOpen())
            {
                var visualBrush = new VisualBrush(element);

                context.DrawRectangle(
                    visualBrush,
                    null,
                    new Rect(new Point(0, 0), new Size(width, height)));
            }

            bitmap.Render(drawingVisual);
            return bitmap;
        }

        private void SaveBitmap(RenderTargetBitmap bitmap, string path)
        {
            // The file is always written with a .png extension, and RenderToPng returns that path.
            path = EnsurePng(path);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using var stream = new FileStream(path, FileMode.Create);
            encoder.Save(stream);
        }

        private string EnsurePng(string path)
        {
            return Path.ChangeExtension(path, ".png");
        }

        private void CropWhitespace(string path)
        {
            // A System.Drawing bitmap loaded from a file keeps that file open until disposed,
            // which is why it is disposed explicitly before the file is deleted below; the later
            // dispose at the end of the using scope is harmless.
            using var bmp = new System.Drawing.Bitmap(path);

            var rect = FindContentBounds(bmp);

            using var cropped = new System.Drawing.Bitmap(rect.Width, rect.Height);
            using (var g = System.Drawing.Graphics.FromImage(cropped))
            {
                g.DrawImage(bmp,
                    new System.Drawing.Rectangle(0, 0, rect.Width, rect.Height),
                    rect,
                    System.Drawing.GraphicsUnit.Pixel);
            }

            // zapisz do pliku tymczasowego
            var tempPath = System.IO.Path.Combine(
                System.IO.Path.GetDirectoryName(path)!,
                System.Guid.NewGuid().ToString() + ".png");

            // The cropped image is saved under a unique name in the same folder first, then moved
            // over the original, so the final file keeps the path the caller got back.
            cropped.Save(tempPath, System.Drawing.Imaging.ImageFormat.Png);
            bmp.Dispose();
            System.IO.File.Delete(path);
            System.IO.File.Move(tempPath, path);
        }

        private System.Drawing.Rectangle FindContentBounds(System.Drawing.Bitmap bitmap)
        {
            int w = bitmap.Width;
            int h = bitmap.Height;

            // Edges are found with a coarse 50-pixel step, then refined pixel by pixel from the
            // image edge up to the hit.
            int left = FindLeft(bitmap, w, h, 50);
            int right = FindRight(bitmap, w, h, 50);
            int top = FindTop(bitmap, w, h, 50);
            int bottom = FindBottom(bitmap, w, h, 50);

            left = Math.Max(0, left);
            right = Math.Min(w - 1, right);
            top = Math.Max(0, top);
            bottom = Math.Min(h - 1, bottom);

            // Content only one pixel wide or high also keeps the full image. A fully blank image
            // needs no fallback: the edge searches return 0 and the last index, which already span
            // it.
            if (right <= left || bottom <= top)
                return new System.Drawing.Rectangle(0, 0, w, h);

            // FromLTRB treats right and bottom as exclusive, hence the +1; content from column 10
            // to 49 gives a width of 40.
            return System.Drawing.Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
        }

        /// <summary>
        /// If no sampled column has content, res stays 0 and the left edge is not cropped.
        /// </summary>
        private int FindLeft(System.Drawing.Bitmap bmp, int w, int h, int step)
        {
            int res = 0;
            for (int x = 0; x < w; x += step)
                if (!IsColumnEmpty(bmp, x, h)) { res = x; break; }

            // Refines up to the coarse hit; e.g. a coarse hit at x=100 rescans 0..100.
            for (int x = 0; x <= res; x++)
                if (!IsColumnEmpty(bmp, x, h))
                    return x;

            return 0;
        }

        /// <summary>
        /// Mirrors FindLeft from the right edge: with w = 120 the samples are 119, 69 and 19, and a
        /// hit at 69 rescans from 119 down to 69.
        /// </summary>
        private int FindRight(System.Drawing.Bitmap bmp, int w, int h, int step)
        {
            int res = w - 1;
            for (int x = w - 1; x >= 0; x -= step)
                if (!IsColumnEmpty(bmp, x, h)) { res = x; break; }

            for (int x = w - 1; x >= res; x--)
                if (!IsColumnEmpty(bmp, x, h))
                    return x;

            return w - 1;
        }

        private int FindTop(System.Drawing.Bitmap bmp, int w, int h, int step)
        {
            int res = 0;
            for (int y = 0; y < h; y += step)
                if (!IsRowEmpty(bmp, y, w)) { res = y; break; }

            for (int y = 0; y <= res; y++)
                if (!IsRowEmpty(bmp, y, w))
                    return y;

            return 0;
        }

        private int FindBottom(System.Drawing.Bitmap bmp, int w, int h, int step)
        {
            int res = h - 1;
            for (int y = h - 1; y >= 0; y -= step)
                if (!IsRowEmpty(bmp, y, w)) { res = y; break; }

            for (int y = h - 1; y >= res; y--)
                if (!IsRowEmpty(bmp, y, w))
                    return y;

            return h - 1;
        }

        /// <summary>
        /// Blank means fully transparent in any colour, or opaque pure white; a 254 channel or a
        /// partly transparent white pixel counts as content.
        /// </summary>
        private static bool IsEmpty(System.Drawing.Color c)
        {
            if (c.A == 0) return true;
            if (c.A == 255 && c.R == 255 && c.G == 255 && c.B == 255 )
                return true;

            return false;
        }

        private bool IsColumnEmpty(System.Drawing.Bitmap bmp, int x, int h)
        {
            for (int y = 0; y < h; y++)
                if (!IsEmpty(bmp.GetPixel(x, y)))
                    return false;

            return true;
        }

        private bool IsRowEmpty(System.Drawing.Bitmap bmp, int y, int w)
        {
            for (int x = 0; x < w; x++)
                if (!IsEmpty(bmp.GetPixel(x, y)))
                    return false;

            return true;
        }
    }
}
