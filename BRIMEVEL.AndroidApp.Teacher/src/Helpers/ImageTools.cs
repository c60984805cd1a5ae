/*
 * Shrinks a photo, given as a content or file URI, so that it fits within 768×1024 (width ×
 * height). It then turns it upright from its EXIF orientation tag and writes it as a quality 90
 * JPEG to a given path. compressImage first resolves a file path through getRealPathFromURI and
 * reads only the image bounds. It then works out the target size and asks calculateInSampleSize
 * for a subsampling factor before decoding the pixels. The decoded bitmap is drawn, scaled, onto a
 * new canvas of the target size, copied through a rotation matrix, compressed in memory and
 * written out. One BitmapFactory.Options object carries the measured and decoded sizes between the
 * two decodes.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    class ImageTools
    {
        /// <summary>
        /// Returns tmpPath in every case that reaches the end; the exceptions caught below are only
        /// printed, so the return value alone does not show that a file was written.
        /// </summary>
        public string compressImage(string imageUri, string tmpPath)
        {
            string filePath = getRealPathFromURI(imageUri);
            Bitmap scaledBitmap = null;

            BitmapFactory.Options options = new BitmapFactory.Options();
            // With InJustDecodeBounds set, DecodeFile loads no pixels and only fills OutWidth and
            // OutHeight, so the size can be measured without holding the full image in memory.
            options.InJustDecodeBounds = true;
            Bitmap bmp = BitmapFactory.DecodeFile(filePath, options);

            int actualHeight = options.OutHeight;
            int actualWidth = options.OutWidth;
            float maxHeight = 1024.0f;
            float maxWidth = 768.0f;
            float imgRatio = (float)actualWidth / actualHeight;
            float maxRatio = maxWidth / maxHeight;

            // Fits the box and keeps the aspect ratio: an image wider than 3:4 is limited by
            // width, a taller one by height. Example: 4000×3000 gives imgRatio 1.333 > 0.75, so
            // the scale is 768/4000 = 0.192, the height becomes (int)(0.192×3000) = 576 and the
            // width 768. An image already inside the box keeps its size.
            if (actualHeight > maxHeight || actualWidth > maxWidth)
            {
                if (imgRatio < maxRatio)
                {
                    imgRatio = maxHeight / actualHeight;
                    actualWidth = (int)(imgRatio * actualWidth);
                    actualHeight = (int)maxHeight;
                }
                else if (imgRatio > maxRatio)
                {
                    imgRatio = maxWidth / actualWidth;
                    actualHeight = (int)(imgRatio * actualHeight);
                    actualWidth = (int)maxWidth;
                }
                else
                {
                    actualHeight = (int)maxHeight;
                    actualWidth = (int)maxWidth;
                }
            }

            // The options still hold the source size from the bounds pass, so the factor compares
            // 4000×3000 with the 768×576 target (5 in the example).
            options.InSampleSize = calculateInSampleSize(options, actualWidth, actualHeight);
            options.InJustDecodeBounds = false;
            options.InPurgeable = true;
            options.InInputShareable = true;
            // A 16 KB scratch buffer that the decoder uses while decoding.
            options.InTempStorage = new byte[16 * 1024];

            try
            {
                bmp = BitmapFactory.DecodeFile(filePath, options);
            }
            catch (Java.Lang.OutOfMemoryError exception)
            {
                exception.PrintStackTrace();
            }
            try
            {
                scaledBitmap = Bitmap.CreateBitmap(actualWidth, actualHeight, Bitmap.Config.Argb8888);
            }
            catch (Java.Lang.OutOfMemoryError exception)
            {
                exception.PrintStackTrace();
            }

            // After the full decode, OutWidth and OutHeight describe the subsampled bitmap, so
            // these ratios stretch it exactly to the target size. The matrix scales around the
            // canvas centre.
            float ratioX = actualWidth / (float)options.OutWidth;
            float ratioY = actualHeight / (float)options.OutHeight;
            float middleX = actualWidth / 2.0f;
            float middleY = actualHeight / 2.0f;

            Matrix scaleMatrix = new Matrix();
            scaleMatrix.SetScale(ratioX, ratioY, middleX, middleY);

            Canvas canvas = new Canvas(scaledBitmap);
            canvas.Matrix = scaleMatrix;
            // Putting the bitmap's centre on the canvas centre before the centred scale makes it
            // fill the canvas; FilterBitmap smooths the resampling.
            canvas.DrawBitmap(bmp, middleX - bmp.Width / 2, middleY - bmp.Height / 2, new Paint(PaintFlags.FilterBitmap));

            try
            {
                ExifInterface exif = new ExifInterface(filePath);
                // A missing tag yields 0. Only the EXIF values 6, 3 and 8 rotate (90, 180 and 270
                // degrees), so any other value leaves an identity matrix and the copy below is
                // unrotated.
                var orientation = exif.GetAttributeInt(ExifInterface.TagOrientation, 0);
                Log.Debug("EXIF", "Exif: " + orientation);
                Matrix matrix = new Matrix();
                if (orientation == 6)
                {
                    matrix.PostRotate(90);
                    Log.Debug("EXIF", "Exif: " + orientation);
                }
                else if (orientation == 3)
                {
                    matrix.PostRotate(180);
                    Log.Debug("EXIF", "Exif: " + orientation);
                }
                else if (orientation == 8)
                {
                    matrix.PostRotate(270);
                    Log.Debug("EXIF", "Exif: " + orientation);
                }
                // Creates a new bitmap through the matrix; a 90 or 270 degree turn swaps the
                // sides, so 768×576 becomes 576×768.
                scaledBitmap = Bitmap.CreateBitmap(scaledBitmap, 0, 0, scaledBitmap.Width, scaledBitmap.Height, matrix, true);
            }
            catch (Java.IO.IOException e)
            {
                e.PrintStackTrace();
            }

            string filename = tmpPath;

            try
            {
                using var ms = new MemoryStream();
                // Encodes to JPEG quality 90 in memory, then writes all the bytes, replacing any
                // existing file at tmpPath.
                scaledBitmap.Compress(Bitmap.CompressFormat.Jpeg, 90, ms);
                File.WriteAllBytes(tmpPath, ms.ToArray());

                try
                {
                    // Frees the bitmap's pixel memory once the bytes are on disk; the bitmap is
                    // not used after this.
                    scaledBitmap.Recycle();
                }
                catch { }
            }

            catch (Java.IO.FileNotFoundException exception)
            {
                exception.PrintStackTrace();
            }

            
            return filename;
        }

        /// <summary>
        /// Turns a URI string into a file path. It queries the content resolver and returns the
        /// MediaStore Data column of the first row, or falls back to the URI's own path when there
        /// is no cursor, no Data column or no row.
        /// </summary>
        private String getRealPathFromURI(String contentURI)
        {
            var contentUri = Android.Net.Uri.Parse(contentURI);
            ICursor cursor = Android.App.Application.Context.ContentResolver.Query(Android.Net.Uri.Parse(contentURI), null, null, null, null);
            if (cursor == null)
            {
                return contentUri.Path;
            }
            else
            {
                int idx = cursor.GetColumnIndex(MediaStore.Images.ImageColumns.Data);
                return idx >= 0 && cursor.MoveToFirst() ? cursor.GetString(idx) : contentUri.Path;
            }
        }
        /// <summary>
        /// Returns the decode subsampling factor. When the source is larger than the request, it
        /// takes the smaller of the rounded height and width ratios, then raises it until the
        /// subsampled pixel count is at most twice the requested area.
        /// </summary>
        public int calculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            int height = options.OutHeight;
            int width = options.OutWidth;
            int inSampleSize = 1;
            if (height > reqHeight || width > reqWidth)
            {
                int heightRatio = Java.Lang.Math.Round((float)height / (float)reqHeight);
                int widthRatio = Java.Lang.Math.Round((float)width / (float)reqWidth);
                // Taking the smaller ratio keeps the decoded image at least as large as the
                // request along one side. For a positive image size, a ratio that rounds to 0
                // becomes 1 in the loop below, because float division by zero gives infinity.
                inSampleSize = heightRatio < widthRatio ? heightRatio : widthRatio;
            }

            // This offers some additional logic in case the image has a strange
            // aspect ratio. For example, a panorama may have a much larger
            // width than height. In these cases the total pixels might still
            // end up being too large to fit comfortably in memory, so we should
            // be more aggressive with sample down the image (=larger inSampleSize).

            float totalPixels = width * height;

            // Anything more than 2x the requested pixels we'll sample down further
            float totalReqPixelsCap = reqWidth * reqHeight * 2;

            // Example: for a 4000×3000 source and a 500×2000 request, the ratios round to 2 and 8,
            // so the factor is 2. The cap is 2,000,000 pixels and 12,000,000/4 = 3,000,000 is over
            // it, so the factor becomes 3 (12,000,000/9 ≈ 1,333,333).
            while (totalPixels / (inSampleSize * inSampleSize) > totalReqPixelsCap)
            {
                inSampleSize++;
            }

            return inSampleSize;
        }
    }
}
