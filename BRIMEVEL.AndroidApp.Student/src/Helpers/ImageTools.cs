using Android;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.Provider;
using Java.IO;
using Java.Lang;
using System;
using System.IO;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    /// <summary>
    /// Shrinks a photo to fit within 768x1024, keeping its aspect ratio. It then applies the EXIF
    /// rotation and writes the result as JPEG to tmpPath. The returned string is always tmpPath
    /// itself.
    /// </summary>
    class ImageTools
    {
        public string compressImage(string imageUri, string tmpPath)
        {
            string filePath = getRealPathFromURI(imageUri);
            Bitmap scaledBitmap = null;
            BitmapFactory.Options options = new BitmapFactory.Options();

            //by setting this field as true, the actual bitmap pixels are not loaded in the memory. Just the bounds are loaded. If
            //you try the use the bitmap here, you will get null.
            options.InJustDecodeBounds = true;
            // This first pass fills only options.OutWidth and OutHeight. bmp stays null here and
            // is reassigned by the full decode below.
            Bitmap bmp = BitmapFactory.DecodeFile(filePath, options);

            int actualHeight = options.OutHeight;
            int actualWidth = options.OutWidth;

            //max Height and width values of the compressed image is taken as 1024x768

            float maxHeight = 1024.0f;
            float maxWidth = 768.0f;
            // Example: a 3000x4000 photo has imgRatio 0.75, equal to maxRatio 768/1024, so it
            // becomes exactly 768x1024. A 4000x3000 photo has ratio 1.33 > 0.75, so width becomes
            // 768 and height becomes 3000*0.192 = 576.
            float imgRatio = (float)actualWidth / actualHeight;
            float maxRatio = maxWidth / maxHeight;

            //width and height values are set maintaining the aspect ratio of the image
            if (actualHeight > maxHeight || actualWidth > maxWidth)
            {
                // The image is narrower than the target, so height is the limiting side; for
                // example, 1000x3000 becomes 341x1024. Images already within both limits keep
                // their size.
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

            //setting inSampleSize value allows to load a scaled down version of the original image
            options.InSampleSize = calculateInSampleSize(options, actualWidth, actualHeight);

            //inJustDecodeBounds set to false to load the actual bitmap
            options.InJustDecodeBounds = false;

            //this options allow android to claim the bitmap memory if it runs low on memory
            options.InPurgeable = true;
            options.InInputShareable = true;
            // This is a 16 KB scratch buffer for the decoder during this decode.
            options.InTempStorage = new byte[16 * 1024];
            try
            {
                //load the bitmap from its path
                bmp = BitmapFactory.DecodeFile(filePath, options);
            }
            catch (OutOfMemoryError exception)
            {
                exception.PrintStackTrace();
            }

            try
            {
                scaledBitmap = Bitmap.CreateBitmap(actualWidth, actualHeight, Bitmap.Config.Argb8888);

            }
            catch (OutOfMemoryError exception)
            {
                exception.PrintStackTrace();
            }

            // After the full decode, OutWidth and OutHeight hold the sampled size, so these ratios
            // cover only what InSampleSize left over. For example, 4000x3000 is sampled by 5 to
            // 800x600, then scaled by 0.96 to 768x576.
            float ratioX = actualWidth / (float)options.OutWidth;
            float ratioY = actualHeight / (float)options.OutHeight;
            float middleX = actualWidth / 2.0f;
            float middleY = actualHeight / 2.0f;

            Matrix scaleMatrix = new Matrix();
            // Scaling about the target centre, together with drawing the bitmap centred at
            // (middleX, middleY), places the image at the top-left corner. For example, x = 384 -
            // 400 = -16 maps to 384 + (-400 * 0.96) = 0.
            scaleMatrix.SetScale(ratioX, ratioY, middleX, middleY);

            Canvas canvas = new Canvas(scaledBitmap);
            canvas.Matrix = scaleMatrix;
            canvas.DrawBitmap(bmp, middleX - bmp.Width / 2, middleY - bmp.Height / 2, new Paint(PaintFlags.FilterBitmap));

            //check the rotation of the image and display it properly
            try
            {
                ExifInterface exif = new ExifInterface(filePath);
                // A missing tag reads as 0, which matches none of the cases below, so the image
                // keeps its stored orientation.
                int orientation = exif.GetAttributeInt(ExifInterface.TagOrientation, 0);
                Android.Util.Log.Debug("EXIF", "Exif: " + orientation);
                Matrix matrix = new Matrix();
                // EXIF orientations 6, 3 and 8 mean the picture was stored turned. Rotating by 90,
                // 180 or 270 degrees shows it upright.
                if (orientation == 6)
                {
                    matrix.PostRotate(90);
                    Android.Util.Log.Debug("EXIF", "Exif: " + orientation);
                }
                else if (orientation == 3)
                {
                    matrix.PostRotate(180);
                    Android.Util.Log.Debug("EXIF", "Exif: " + orientation);

                }
                else if (orientation == 8)
                {
                    matrix.PostRotate(270);
                    Android.Util.Log.Debug("EXIF", "Exif: " + orientation);
                }
                // The JPEG below is encoded from the bitmap's pixels alone, so the rotation has to
                // be baked into them here.
                scaledBitmap = Bitmap.CreateBitmap(scaledBitmap, 0, 0, scaledBitmap.Width, scaledBitmap.Height, matrix, true);
            }
            catch (Java.IO.IOException exception)
            {
                exception.PrintStackTrace();
            }

            string strMyImagePath = tmpPath;

            try
            {
                using (var stream = new MemoryStream())
                {
                    scaledBitmap.Compress(Bitmap.CompressFormat.Jpeg, 90, stream);
                    var byteArray = stream.ToArray();

                    System.IO.File.WriteAllBytes(tmpPath, byteArray);

                    try
                    {
                        // This frees the native pixels, so scaledBitmap must not be used after
                        // this point.
                        scaledBitmap.Recycle();
                    }
                    catch { }


                }

            }
            catch (Java.IO.FileNotFoundException exception)
            {
                exception.PrintStackTrace();
            }

            return strMyImagePath;
        }

        /// <summary>
        /// Resolves a content URI to a file path through the MediaStore Data column. When the
        /// resolver returns no cursor, the URI's own path is used instead. Only the first row is
        /// read.
        /// </summary>
        private string getRealPathFromURI(string contentURI)
        {
            Android.Net.Uri contentUri = Android.Net.Uri.Parse(contentURI);
            ICursor cursor = Application.Context.ContentResolver.Query(Android.Net.Uri.Parse(contentURI), null, null, null, null);
            
            if (cursor == null)
            {
                return contentUri.Path;
            }
            else
            {
                int index = cursor.GetColumnIndex(MediaStore.Images.ImageColumns.Data);
                if (index < 0 || !cursor.MoveToFirst())
                {
                    return contentUri.Path;
                }
                return cursor.GetString(index);
            }
        }

        /// <summary>
        /// Returns the integer subsampling factor for the full decode. It is 1 when the image
        /// already fits and is never below 1 unless a ratio rounds to 0.
        /// </summary>
        public int calculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            int height = options.OutHeight;
            int width = options.OutWidth;
            int inSampleSize = 1;

            // Example: 4000x3000 against 768x576 gives ratios round(5.21) and round(5.21), so 5 is
            // used.
            if (height > reqHeight || width > reqWidth)
            {
                int heightRatio = Java.Lang.Math.Round((float)height / (float)reqHeight);
                int widthRatio = Java.Lang.Math.Round((float)width / (float)reqWidth);

                // Choose the smallest ratio as inSampleSize value, this will guarantee a final image
                // with both dimensions larger than or equal to the requested height and width.
                inSampleSize = heightRatio < widthRatio ? heightRatio : widthRatio;
            }

            // This offers some additional logic in case the image has a strange
            // aspect ratio. For example, a panorama may have a much larger
            // width than height. In these cases the total pixels might still
            // end up being too large to fit comfortably in memory, so we should
            // be more aggressive with sample down the image (=larger inSampleSize).

            float total = width * height;
            float totalReqPixelsCap = reqWidth * reqHeight * 2;

            // Raises the factor until the sampled pixel count is at most twice the requested area.
            // For example, 12,000,000 / 25 = 480,000 stays under 768*576*2 = 884,736, so 5 is
            // kept.
            while (total / (inSampleSize * inSampleSize) > totalReqPixelsCap)
            {
                inSampleSize++;
            }

            return inSampleSize;
        }
    }
}
