/*
 * Shows an icon for features of a layer in the OpenGL display. SetOptions takes the display, GL
 * control, height, icon, icon size, a maximum distance and an optional extent. The "icon" option
 * uploads the bitmap to a GL texture right away, so it needs a current GL context. Init chooses
 * the features to draw: all of them when no extent is given, otherwise those whose coordinate lies
 * inside the extent widened by the maximum distance. Render walks that chosen list while enabled,
 * so Layer and the options must be set before Init, and Init must run before Render.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using Core.Layers.Interfaces;
using Core.Utils.Gis;
using GeoAPI.Geometries;
using GeoAPI.Utilities;
using NetTopologySuite.Features;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using SharpMap.Rendering;
using SharpMap.Utilities.Wms;

namespace Core.Layers.GenericOverlay
{
    public class IconLayerDisplayRenderer : ILayerRenderer
    {
        private Displays.Interfaces.IPlayerControl _display;
        private OpenTK.GLControl _glControl;
        private Bitmap _bitmap;
        private bool _enabled;

        private double _height = 2.8;
        private double _maxDistance = 80f;
        private double _opacity = 1;

        /// <summary>
        /// Null means no spatial filter in Init.
        /// </summary>
        private Envelope _travelPathExtent;
        /// <summary>
        /// Filled by Init; Render with Enabled true throws before then.
        /// </summary>
        private List<Feature> _features;
        private SizeF _iconSize;
        /// <summary>
        /// 0 means no texture has been made yet, because GL never gives out texture name 0.
        /// </summary>
        private int _iconTextureID;

        public ILayer Layer { get; set; }
        public string Name { get; set; }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public double Opacity
        {
            get { return _opacity; }
            set { _opacity = value; }
        }

        public ICanRenderLayers Viewer { get; set; }
        public bool Visible { get; set; }
        public bool Interactive { get; set; }
        public Dictionary<string, object> Options { get; set; }

        public virtual void SetOption(string option, object value)
        {
            Options[option] = value;
        }

        public virtual void ClearOption(string option)
        {
            Options.Remove(option);
        }

        public void Dispose()
        {
            if (_bitmap != null)
			{
                // Exceptions from disposing the bitmap are written to the console and not
                // rethrown.
                try{ _bitmap.Dispose();}
                catch (Exception ex){Console.WriteLine("IconLayerDisplayRenderer "+ ex);}
			}
        }

        public void UpdateRenderParameters()
        {
            
        }

        public void SetOptions(string name, object value)
        {
            switch (name)
            {
                case "display":
                    {
                        _display = value as Displays.Interfaces.IPlayerControl;
                        return;
                    }
                case "glcontrol":
                    {
                        _glControl = value as GLControl;
                        return;
                    }
                case "height":
                    {
                        // Unboxing needs a boxed double; this applies to "maxdistance" too.
                        _height = (double)value;
                        return;
                    }
                case "icon":
                    {
                        // The value must be a Bitmap, because SetBitmap reads its size and a null
                        // bitmap throws there.
                        SetBitmap(value as Bitmap);
                        return;
                    }
                case "textureSize":
                    {
                        // Unboxing a null value here throws, unlike the Envelope cast below, which
                        // lets null through and so clears the filter.
                        _iconSize = ((SizeF)value);
                        return;
                    }
                case "maxdistance":
                    {
                        _maxDistance = ((double)value);
                        return;
                    }
                case "travelPathExtent":
                    {
                        _travelPathExtent = ((Envelope)value);
                        return;
                    }
            }
        }

        public object GetOptionValue(string name)
        {
            return null;
        }

        public void Init()
        {
            if (_travelPathExtent == null)
            {
                // The layer's own list is shared, not copied, so features added to the layer later
                // are rendered as well.
                _features = Layer.FeatureCollection.Features;
            }
            else
            {
                _features = new List<Feature>();
                // The stored extent is copied, so widening it here leaves the option value
                // unchanged for a later Init.
                var e = _travelPathExtent.Copy();
                // _maxDistance is turned into a longitude shift and a latitude shift measured at
                // the extent's minimum corner. Abs keeps both positive: if MinX is 10.00 and the
                // returned Lon is 9.99, the shift is 0.01.
                var searchShift = Math.Abs(e.MinX - Calculations.GetLocation(e.MinY, e.MinX, 270, _maxDistance).Lon);
                var searchShift1 = Math.Abs(e.MinY - Calculations.GetLocation(e.MinY, e.MinX, 180, _maxDistance).Lat);
                // ExpandBy widens both sides on each axis, so with the 0.01 shift, X 10..11
                // becomes 9.99..11.01.
                e.ExpandBy(searchShift, searchShift1);
                foreach (var f in Layer.FeatureCollection.Features)
                {
                    // Only the geometry's Coordinate is tested, which for a point is its location.
                    if (e.Contains(f.Geometry.Coordinate))
                    {
                        _features.Add(f);
                    }
                }
            }
        }

        public void Close()
        {
           
        }

        public void Render()
        {
            if (!_enabled)
            {
                return;
            }
            foreach (Feature feature in _features)
            {
                Render(feature);
            }
        }

        private void Render(Feature feature)
        {
        }

        private void SetBitmap(Bitmap bitmap)
        {
            _bitmap = bitmap;
            // An earlier texture is deleted first, so setting "icon" again does not pile up GL
            // textures.
            if (_iconTextureID != 0)
            {
                GL.DeleteTexture(_iconTextureID);
            }
            _iconTextureID = GL.GenTexture();
            GL.ActiveTexture(TextureUnit.Texture0);
            GL.BindTexture(TextureTarget.Texture2D, _iconTextureID);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMinFilter.Linear);
            // Alignment 1 makes GL read the locked rows with no assumptions about row padding.
            GL.PixelStore(PixelStoreParameter.UnpackAlignment, 1);
            var rectangle = new Rectangle(new Point(0, 0), new Size(bitmap.Width, bitmap.Height));
            // A 32bpp ARGB bitmap lies in memory as B,G,R,A bytes on little-endian machines, which
            // is why the upload below uses Bgra.
            var data = bitmap.LockBits(rectangle, ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, bitmap.Width, bitmap.Height, 0, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, data.Scan0);
            // The pixels are unlocked only after TexImage2D has copied them into the texture.
            bitmap.UnlockBits(data);
        }

        public event FeatureDoubleClickedDelegate FeatureDoubleClicked;
        public event FeatureClickedDelegate FeatureClicked;
    }
}
