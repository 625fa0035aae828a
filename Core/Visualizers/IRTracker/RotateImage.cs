/*
 * Rotates an image by an angle in degrees and returns a new bitmap just large enough to hold the
 * rotated result. It computes the rotated bounding box from sine and cosine projections of the
 * source edges, then picks three destination corners by quadrant. Those corners go to
 * Graphics.DrawImage, which maps the source onto the parallelogram they define.
 */
using System;

using System.Drawing;
using log4net;

namespace Core.Visualizers.IRTracker
{
    public class RotateImage
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(RotateImage));

        /// <summary>
        /// A private constructor keeps the class static-only.
        /// </summary>
        private RotateImage()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Constructor");
            }
        }

        /// <summary>
        /// On screen, a positive angle turns the image clockwise, since GDI+ y grows downward. The
        /// caller owns the returned bitmap; the source is not disposed.
        /// </summary>
        public static Bitmap Rotate(Image image, float angle)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Rotate");
            }

            if( image == null )
            {
                throw new System.ArgumentNullException("image");
            }

            double result_width;
            double result_height;
            int rotated_width;
            int rotated_height;
            double sourcewidth = image.Width;
            double sourceheight = image.Height;

            double angle_radians = (double)(angle * Math.PI / 180.0);

            double angle_radians_temp = angle_radians;
            // Only negative angles are raised into range; for example, -90 degrees becomes 270
            // degrees, or 3π/2.
            while( angle_radians_temp<0 )
            {
                angle_radians_temp = angle_radians_temp + (2 * Math.PI);
            }

            double bottom_x;
            double right_y;
            double left_y;
            double top_x;
            // In the first and third quadrants the source width projects through cos horizontally;
            // in the other two the roles of sin and cos swap. Example: a 100x50 image at 30
            // degrees gives bottom_x 86.6, top_x 25, left_y 43.3 and right_y 50, so the box is
            // 111.6 by 93.3.
            if ((angle_radians_temp >= 0 && angle_radians_temp < Math.PI / 2)
                || (angle_radians_temp >= Math.PI && angle_radians_temp < 3 * Math.PI / 2))
            {
                bottom_x = (Math.Abs(Math.Cos(angle_radians_temp)) * sourcewidth);
                right_y = (Math.Abs(Math.Sin(angle_radians_temp)) * sourcewidth);
                left_y = (Math.Abs(Math.Cos(angle_radians_temp)) * sourceheight);
                top_x = (Math.Abs(Math.Sin(angle_radians_temp)) * sourceheight);
            }
            else
            {
                bottom_x = (Math.Abs(Math.Sin(angle_radians_temp)) * sourceheight);
                right_y = (Math.Abs(Math.Cos(angle_radians_temp)) * sourceheight);
                left_y = (Math.Abs(Math.Sin(angle_radians_temp)) * sourcewidth);
                top_x = (Math.Abs(Math.Cos(angle_radians_temp)) * sourcewidth);
            }
            result_width = bottom_x + top_x;
            result_height = left_y + right_y;
            
            // Rounding up makes the truncated corner coordinates fit inside the bitmap; the
            // 30-degree example becomes 112x94.
            rotated_width = (int)Math.Ceiling(result_width);
            rotated_height = (int)Math.Ceiling(result_height);

            // DrawImage takes the destinations of the source's upper-left, upper-right and
            // lower-left corners, in that order, and infers the fourth.
            Point[] corners=new Point[3];

            if (angle_radians_temp >= 0 && angle_radians_temp < (Math.PI / 2))
            {
                // For the 30-degree example this gives (25,0), (112,50) and (0,43); the top edge
                // spans about 100 pixels, matching the source width.
                corners[0].X = (int)top_x;
                corners[0].Y = 0;
                corners[1].X = rotated_width;
                corners[1].Y = (int)right_y;
                corners[2].X = 0;
                corners[2].Y = (int)left_y;
            }
            else if (angle_radians_temp >= (Math.PI / 2) && angle_radians_temp < Math.PI)
            {
                corners[0].X = rotated_width;
                corners[0].Y = (int)right_y;
                corners[1].X = (int)bottom_x;
                corners[1].Y = rotated_height;
                corners[2].X = (int)top_x;
                corners[2].Y = 0;
            }
            else if (angle_radians_temp >= Math.PI && angle_radians_temp < (3 * Math.PI / 2))
            {
                corners[0].X = (int)bottom_x;
                corners[0].Y = rotated_height;
                corners[1].X = 0;
                corners[1].Y = (int)left_y;
                corners[2].X = rotated_width;
                corners[2].Y = (int)right_y;
            }
            else
            {
                corners[0].X = 0;
                corners[0].Y = (int)left_y;
                corners[1].X = (int)top_x;
                corners[1].Y = 0;
                corners[2].X = (int)bottom_x;
                corners[2].Y = rotated_height;
            }

            // A new bitmap starts fully transparent, so the areas outside the rotated image stay
            // clear.
            Bitmap rotated_image = new Bitmap(rotated_width, rotated_height);

            using (Graphics graphics = Graphics.FromImage(rotated_image))
            {
                graphics.DrawImage(image, corners);
            }

            return rotated_image;
        }
    }
}
