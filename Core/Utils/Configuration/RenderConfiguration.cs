/*
 * Builds per-camera render data from a camera server configuration: grayscale blending masks
 * uploaded as OpenGL textures, and mesh quads, both keyed by stream index. Configurations are
 * gathered with AddCameraServerConfiguration or set directly. HandleCameraServerConfiguration then
 * derives masks, fills in missing mesh and drawing-order values, converts meshes to quads, and
 * sets ConfigurationLoaded. The three dictionaries are exposed to callers and overwritten per
 * stream index on each handling pass.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Core.Models.Types;
using Core.Utils.OpenGL;
using Core.Utils.Types;
using Core.Views.Interfaces;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Texture = Core.Utils.OpenGL.Texture;

namespace Core.Utils.Configuration
{
	public class RenderConfiguration : ISupportCameraServerConfiguration
	{
		/// <summary>
		/// Quads per stream index; each SetQuadsForCamId replaces a window's whole list.
		/// </summary>
		private Dictionary<int, List<Quad>> _camIdQuads = new Dictionary<int, List<Quad>>();
		private Dictionary<int, LordeTec> _camIdMasks = new Dictionary<int, LordeTec>();
		/// <summary>
		/// Mask textures per stream index; a texture is created once and re-uploaded on later
		/// passes.
		/// </summary>
		private Dictionary<int, Texture> _camIdMaskTextures = new Dictionary<int, Texture>();
		private CameraServerConfiguration _config;
		/// <summary>
		/// Set only at the end of a successful HandleCameraServerConfiguration and never cleared
		/// here.
		/// </summary>
		private bool _configurationLoaded;

		public Dictionary<int, List<Quad>> CamIdQuads
		{
			get { return _camIdQuads; }
		}

		public Dictionary<int, LordeTec> CamIdMasks
		{
			get { return _camIdMasks; }
		}

		public Dictionary<int, Texture> CamIdMaskTextures
		{
			get { return _camIdMaskTextures; }
		}

		public CameraServerConfiguration CameraServerConfiguration
		{
			get { return _config; }
			set { _config = value; }
		}

		public bool ConfigurationLoaded
		{
			get { return _configurationLoaded; }
		}

		/// <summary>
		/// Regenerates the window's 256x256 mask in place: fill with the field intensity, zero the
		/// cropped borders, ramp linearly across the blend bands, then optionally flip. All crop
		/// and blend values must be set, since .Value is read.
		/// </summary>
		private void UpdateMask(CameraWindow cw)
		{
			const int imageSize = 256;

			if (cw.Mask == null)
			{
				cw.Mask = new Image<Gray, byte>(imageSize, imageSize, new Gray(255.0));
			}

			var maskFieldIntensity = 255.0;
			if (cw.MaskIntensity.HasValue)
			{
				// Intensity is clamped to 0..1 and scaled, so 0.5 gives 127.5 and 1.7 gives 255.
				maskFieldIntensity = System.Math.Min(System.Math.Max(cw.MaskIntensity.Value, 0.0), 1.0)*255.0;
			}
			cw.Mask.SetValue(maskFieldIntensity); // default value

			// Percentages map to pixels with truncation: CropLeft 10 gives (int)25.6 = 25. Right
			// and down are measured from the far edge, so CropRight 10 puts cropRight at 256 - 25
			// = 231.
			var cropLeft = (int) (imageSize*cw.CropLeft.Value/100.0);
			var cropRight = imageSize - (int) (imageSize*cw.CropRight.Value/100.0);
			var cropUp = (int) (imageSize*cw.CropUp.Value/100.0);
			var cropDown = imageSize - (int) (imageSize*cw.CropDown.Value/100.0);

			// Blend bands start inside the crop edge: BlendLeft 5 adds (int)12.8 = 12, so
			// blendLeft is 37 and the ramp covers columns 25 to 36.
			var blendLeft = cropLeft + (int) (imageSize*cw.BlendLeft.Value/100.0);
			var blendRight = cropRight - (int) (imageSize*cw.BlendRight.Value/100.0);
			var blendUp = cropUp + (int) (imageSize*cw.BlendUp.Value/100.0);
			var blendDown = cropDown - (int) (imageSize*cw.BlendDown.Value/100.0);

			// Each zeroing step narrows ROI to one border strip and then restores it, so later
			// pixel writes address the full image.
			var originalROI = cw.Mask.ROI;

			// setting crop area to zero
			if (cropLeft > 0)
			{
				var leftRect = new Rectangle(0, 0, cropLeft, imageSize);
				cw.Mask.ROI = leftRect;
				cw.Mask.SetZero();
				cw.Mask.ROI = originalROI;
			}

			if (cropRight < imageSize)
			{
				var rightRect = new Rectangle(cropRight, 0, imageSize - cropRight, imageSize);
				cw.Mask.ROI = rightRect;
				cw.Mask.SetZero();
				cw.Mask.ROI = originalROI;
			}

			if (cropUp > 0)
			{
				var upRect = new Rectangle(0, 0, imageSize, cropUp);
				cw.Mask.ROI = upRect;
				cw.Mask.SetZero();
				cw.Mask.ROI = originalROI;
			}

			if (cropDown < imageSize)
			{
				var downRect = new Rectangle(0, cropDown, imageSize, imageSize - cropDown);
				cw.Mask.ROI = downRect;
				cw.Mask.SetZero();
				cw.Mask.ROI = originalROI;
			}

			double d;
			for (var j = cropUp; j < cropDown; j++)
			{
				for (var i = cropLeft; i < blendLeft; i++)
				{
					// The left ramp rises from 0 at cropLeft; with the numbers above and intensity
					// 255, column 31 gets 255*6/12 = 127.5.
					d = maskFieldIntensity*(i - cropLeft)/(blendLeft - cropLeft);
					cw.Mask[j, i] = new Gray(d);
				}

				for (var i = blendRight; i < cropRight; i++)
				{
					d = maskFieldIntensity - maskFieldIntensity*(i - blendRight)/(cropRight - blendRight);
					cw.Mask[j, i] = new Gray(d);
				}

				if (j < blendUp)
				{
					for (var i = cropLeft; i < cropRight; i++)
					{
						// Row ramps multiply the value already written, so corner pixels get the
						// product of the horizontal and vertical ramps.
						d = maskFieldIntensity*(j - cropUp)/(blendUp - cropUp)*cw.Mask[j, i].Intensity/
						    maskFieldIntensity;
						cw.Mask[j, i] = new Gray(d);
					}
				}

				if (j > blendDown)
				{
					for (var i = cropLeft; i < cropRight; i++)
					{
						d = maskFieldIntensity*(1.0 - (j - blendDown)/(double) (cropDown - blendDown))*
						    cw.Mask[j, i].Intensity/maskFieldIntensity;
						cw.Mask[j, i] = new Gray(d);
					}
				}
			}

			if (cw.VerticalFlip)
			{
				// The flip comes last, so crop and blend are given in unflipped coordinates.
				cw.Mask._Flip(FLIP.VERTICAL);
			}
		}

		/// <summary>
		/// Invalid configs are ignored. The first valid one is stored as the same instance. Later
		/// ones append their server objects to it and extend its name and description.
		/// </summary>
		public void AddCameraServerConfiguration(CameraServerConfiguration config)
		{
			if (config == null || config.CameraServers == null || config.CameraServers.Count == 0)
			{
				// invalid configuration passed
				return;
			}

			if (_config == null || _config.CameraServers == null || _config.CameraServers.Count == 0)
			{
				_config = config;
			}
			else
			{
				// merge descriptions
				_config.Description += " &amp; " + config.Description;
				_config.Name += " + " + config.Name;

				// update existing camera server configuration
				foreach (var cs in config.CameraServers)
				{
					_config.CameraServers.Add(cs);
				}
			}
		}

		public void HandleCameraServerConfiguration()
		{
			if (_config == null || _config.CameraServers == null || _config.CameraServers.Count == 0)
			{
				// invalid configuration passed
				return;
			}

			var cameraWindows =
				_config.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows).ToList();

			if (cameraWindows.Count == 0)
			{
				return;
			}

			// A lone server of this type uses precomputed masks from embedded resources, indexed
			// by StreamIndex - 1, and skips the mesh and drawing-order defaults.
			if (_config.CameraServers.Count == 1 && _config.CameraServers[0].Type == "LadyBug")
			{
				foreach (var cameraWindow in cameraWindows)
				{
					cameraWindow.Mask =
						CreateAlphaMask("Core.Utils.Configuration.Resources.alphamask_" + (cameraWindow.StreamIndex - 1) +
						                ".jpg");

					SetMask(
						cameraWindow.StreamIndex,
						cameraWindow.Mask.MIplImage.imageData,
						cameraWindow.Mask.Width,
						cameraWindow.Mask.Height);
				}
			}
			else
			{
				foreach (var cs in _config.CameraServers)
				{
					foreach (var cw in cs.CameraWindowConfiguration.CameraWindows)
					{
						// Windows without the newer blending parameters get crop and blend zeroed,
						// giving a uniform mask at the field intensity.
						if (!cw.UsesNewBlendingParameters())
						{
							UpdateBlendingParameters(cw);
						}

						UpdateMask(cw);

						SetMask(cw.StreamIndex, cw.Mask.MIplImage.imageData, cw.Mask.Width, cw.Mask.Height);
					}
				}

				// Defaults apply only when the description lacks this suffix.
				if ((_config.Description == null ||
				     !_config.Description.EndsWith(" - stitched by hugin")))
				{
					// Fix empty mesh parameters (distribute cameras evenly across horizontal plane if nothing is set)
					if (cameraWindows.All(cw => cw.MeshYaw == 0.0 && cw.MeshPitch == 0.0))
					{
						// With no yaw or pitch set anywhere, yaws are spread over 240: four
						// windows get 0, 60, 120 and 180, and each mesh is reset.
						var anglePerCamera = 240.0/cameraWindows.Count;

						for (var i = 0; i < cameraWindows.Count; i++)
						{
							cameraWindows[i].MeshYaw = i*anglePerCamera;
							cameraWindows[i].ResetMesh(0.0);
						}
					}

					// Fix empty drawing order parameter
					if (cameraWindows.All(cw => cw.DrawingOrder == 0))
					{
						foreach (var cameraWindow in cameraWindows)
						{
							// Drawing order falls back to stream index only when every window has
							// zero.
							cameraWindow.DrawingOrder = cameraWindow.StreamIndex;
						}
					}
				}
			}

			// Quads are built after the mesh defaults, so the reset meshes are the ones converted.
			CreateAndSetQuads(_config);
			_configurationLoaded = true;
		}

		/// <summary>
		/// The mesh is read as consecutive groups of four vertices. A count not divisible by four
		/// makes ConvertQuad index past the end and throw.
		/// </summary>
		private List<Quad> ConvertCameraWindowMesh(List<Vertex> mesh)
		{
			var quads = new List<Quad>();

			for (var i = 0; i < mesh.Count; i += 4)
			{
				quads.Add(ConvertQuad(mesh, i));
			}

			return quads;
		}

		private Quad ConvertQuad(List<Vertex> mesh, int index)
		{
			var quad = new Quad();

			for (var i = 0; i < 4; i++)
			{
				quad.Vertices.Add(mesh[index + i]);
			}

			return quad;
		}

		private Image<Gray, byte> CreateDefaultMask()
		{
			const int imageSize = 256;
			var image = new Image<Gray, byte>(imageSize, imageSize, new Gray(255.0));
			return image;
		}

		/// <summary>
		/// Reads an embedded resource by full name and converts it through a colour image to
		/// single-channel grayscale. The intermediate images are disposed, and the returned mask
		/// belongs to the caller.
		/// </summary>
		private Image<Gray, byte> CreateAlphaMask(string resourceName)
		{
			var assembly = Assembly.GetAssembly(typeof (RenderConfiguration));
			using (var stream = assembly.GetManifestResourceStream(resourceName))
			{
				var bitmap = Image.FromStream(stream) as Bitmap;
				var imageBgra = new Image<Bgr, byte>(bitmap);
				var mask = imageBgra.Convert<Gray, byte>();
				imageBgra.Dispose();
				bitmap.Dispose();
				return mask;
			}
		}

		/// <summary>
		/// Without multitexture support no texture is made, so CamIdMaskTextures stays empty. The
		/// first call per id allocates a single-channel texture of width x height; later calls
		/// upload into the existing one.
		/// </summary>
		public void SetMask(int camID, IntPtr data, int width, int height)
		{
			if (!SupportedOpenGLStuff.Multitexture)
			{
				// no multi texture support, no mask support
				return;
			}
			if (!_camIdMaskTextures.ContainsKey(camID))
			{
				var tex = new Texture(new Size(width, height), 1);
				tex.Upload(data);
				_camIdMaskTextures[camID] = tex;
			}
			else
			{
				_camIdMaskTextures[camID].Upload(data);
			}
		}

		private void UpdateBlendingParameters(CameraWindow cw)
		{
			// overwrite blend values with 0 to prevent blending
			cw.BlendLeft = 0.0;
			cw.BlendRight = 0.0;
			cw.BlendDown = 0.0;
			cw.BlendUp = 0.0;

			// also set crop values to 0
			cw.CropDown = 0.0;
			cw.CropLeft = 0.0;
			cw.CropRight = 0.0;
			cw.CropUp = 0.0;
		}

		private void CreateAndSetQuads(CameraServerConfiguration configuration)
		{
			foreach (var cs in configuration.CameraServers)
			{
				foreach (var cw in cs.CameraWindowConfiguration.CameraWindows)
				{
					var quads = ConvertCameraWindowMesh(cw.Mesh);
					SetQuadsForCamId(cw.StreamIndex, quads);
				}
			}
		}

		public void SetQuadsForCamId(int camID, List<Quad> quads)
		{
			_camIdQuads[camID] = quads;
		}

		/// <summary>
		/// Replaces the stored configuration outright, unlike AddCameraServerConfiguration. The
		/// dictionaries and the loaded flag are left as they are.
		/// </summary>
		public void SetCameraServerConfiguration(CameraServerConfiguration config)
		{
			_config = config;
		}

		public void ReloadCameraServerConfigurationGlobalParameters()
		{
		}
	}
}
