/*
 * Holds the settings of one projected video tile and turns them into a vertex mesh. Geometry,
 * orientation, deformation, blending, crop and colour values are plain properties, saved to XML
 * along with the mask (as PNG bytes). ResetMesh combines the mesh angles, the sensor angles and a
 * global yaw, fills in defaults for zero values, and builds Mesh through SquarePatchGeneratorMkII.
 * It also raises DisplayListCreationNeeded so the drawing code rebuilds its list. Set the geometry
 * properties first and then call ResetMesh, because Mesh is not refreshed on its own.
 */
using System;
using System.Collections.Generic;
using Emgu.CV;
using Emgu.CV.Structure;
using Core.Models.Interfaces;
using Core.Utils.Types;
using Core.Utils.MeshGenerators;
using System.Linq;
using System.Xml.Serialization;
using System.Drawing;
using System.IO;
using GeneralMatrix = Telviren.SDK.Data.Types.GeneralMatrix;

namespace Core.Models.Types
{
    /// <summary>
    /// One projected video tile. Its Mesh is generated from the sphere, orientation, fov and
    /// deformation values below.
    /// </summary>
    [Serializable]
    public class CameraWindow : ICameraWindow
    {
        /// <summary>
        /// Kept out of binary serialization, and the XmlIgnore property below keeps it out of XML
        /// as well, so the raw and bitmap image bytes never outlive the running session.
        /// </summary>
        [NonSerialized]
        private byte[] _rawImage;
        [NonSerialized]
        private byte[] _bmpImage;

        #region sensor link

        // sensor
        public bool sensorLink { get; set; }
        /// <summary>
        /// Only the three angles below feed ResetMesh, where each is added to the matching mesh
        /// angle; sensorLink and sensorName take no part in the mesh.
        /// </summary>
        public string sensorName { get; set; }
        public double sensorYaw { get; set; }
        public double sensorPitch { get; set; }
        public double sensorRoll { get; set; }

        #endregion
        #region Mesh

        /// <summary>
        /// Stored vertex list. It is only rebuilt by ResetMesh, so changing the geometry properties
        /// alone leaves it stale.
        /// </summary>
        public List<Vertex> Mesh { get; set; }
        #endregion

        #region Serialized Parameters

        public string ID { get; set; }
        public int StreamIndex { get; set; }
        public string URL { get; set; }
        public string CameraType { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public bool Master { get; set; }

        /// <summary>
        /// The View angles are not read by ResetMesh; only the Mesh angles shape the vertices,
        /// while Clone copies both sets.
        /// </summary>
        public double ViewYaw { get; set; }
        public double ViewRoll { get; set; }
        public double ViewPitch { get; set; }
        public double MeshYaw { get; set; }
        public double MeshPitch { get; set; }
        public double MeshRoll { get; set; }
        /// <summary>
        /// A zero radius or distance is treated as unset by ResetMesh and replaced by 20.
        /// </summary>
        public double SphereRadius { get; set; }
        public double SphereDistance { get; set; }
        /// <summary>
        /// Zero segment counts fall back to 39 by 30 quads in ResetMesh, so a window created with 0
        /// and 0 still gets a full mesh.
        /// </summary>
        public int HorizontalMeshSegments { get; set; }
        public int VerticalMeshSegments { get; set; }
        /// <summary>
        /// K1 and K2 go unchanged to the mesh generator. DeformParameter_A to D further down form a
        /// separate nullable group that UsesNewDeformationParameters checks.
        /// </summary>
        public double DeformParamater_K1 { get; set; }
        public double DeformParamater_K2 { get; set; }

        /// <summary>
        /// Zero fov values become 60 and 45 in ResetMesh. Enable is not read anywhere in this
        /// class.
        /// </summary>
        public double HorizontalFov { get; set; }
        public double VerticalFov { get; set; }
        public bool Enable { get; set; }

        // Stats
        public int? MaskValue { get; set; }
        public double? MaskIntensity { get; set; }
        /// <summary>
        /// Null means the value is unset. UsesNewBlendingParameters counts the blend and crop
        /// values together, so all eight must be set.
        /// </summary>
        public double? BlendLeft { get; set; }
        public double? BlendRight { get; set; }
        public double? BlendUp { get; set; }
        public double? BlendDown { get; set; }
        public double? CropLeft { get; set; }
        public double? CropRight { get; set; }
        public double? CropUp { get; set; }
        public double? CropDown { get; set; }
        /// <summary>
        /// The eight colour values form one group for UsesNewColorParameters. Clone does not carry
        /// them over.
        /// </summary>
        public double? ColorMin { get; set; }
        public double? ColorMax { get; set; }
        public double? Red { get; set; }
        public double? Green { get; set; }
        public double? Blue { get; set; }
        public double? Hue { get; set; }
        public double? Saturation { get; set; }
        public double? Value { get; set; }
        public double? DeformParameter_A { get; set; }
        public double? DeformParameter_B { get; set; }
        public double? DeformParameter_C { get; set; }
        public double? DeformParameter_D { get; set; }

        /// <summary>
        /// A null transform is read as 0 by ResetMesh, so the mesh is not shifted along that axis.
        /// </summary>
        public double? TransformX { get; set; }
        public double? TransformY { get; set; }
        public double? TransformZ { get; set; }

        /// <summary>
        /// IsNullable makes XmlSerializer write a null matrix as an element marked xsi:nil instead
        /// of leaving the element out.
        /// </summary>
        [XmlElement(IsNullable = true)]
        public GeneralMatrix IntrinsicMatrix { get; set; }
        [XmlElement(IsNullable = true)]
        public GeneralMatrix DistortionCoeffs { get; set; }

        // Serialized Mask
        [XmlIgnore]
        public Image<Gray, Byte> Mask { get; set; }
        /// <summary>
        /// Mask round-trips through XML as PNG bytes. Bytes that cannot be decoded are ignored and
        /// leave Mask unchanged.
        /// </summary>
        [XmlElement]
        public byte[] SerializedMask
        {
            get
            {
                // Each read encodes the mask again and returns a new array. It returns null when
                // there is no mask, so a window without a mask serializes with no mask data.
                byte[] imageInBytes = null;
                if (Mask != null)
                {
                    using (var imageStream = new MemoryStream())
                    {
                        // PNG is lossless, so the grey values of the mask come back unchanged when
                        // the bytes are read in again.
                        Mask.Bitmap.Save(imageStream, System.Drawing.Imaging.ImageFormat.Png);
                        imageInBytes = imageStream.ToArray();
                    }
                }
                return imageInBytes;
            }
            set
            {
                // A null value does nothing, so deserializing a missing mask leaves any Mask
                // already set in place rather than clearing it.
                if (value != null)
                {
                    try
                    {
                        using (var ms = new MemoryStream(value))
                        {
                            // The stream and the bitmap are disposed once the Emgu image has been
                            // constructed from the bitmap.
                            using (var bmp = (Bitmap)Image.FromStream(ms))
                            {
                                Mask = new Image<Gray, byte>(bmp);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        #endregion

        public bool Selected { get; set; }

        // Drawing params
        public bool DisplayListCreationNeeded = true;
        /// <summary>
        /// These GPU-side ids and the upload flag belong to the running renderer. Clone copies
        /// them, so a copy points at the same texture and display list ids as its source.
        /// </summary>
        public int DrawingOrder { get; set; }
        public int TextureID { get; set; }
        public int MaskTextureID { get; set; }
        /// <summary>
        /// A public field rather than a property. XmlSerializer still writes it, as it does
        /// DisplayListCreationNeeded.
        /// </summary>
        public int DisplayListID;

        [XmlIgnore]
        public byte[] rawImage
        {
            get { return _rawImage; }
            set { _rawImage = value; }
        }

        [XmlIgnore]
        public byte[] bmpImage
        {
            get { return _bmpImage; }
            set { _bmpImage = value; }
        }

        /// <summary>
        /// Clone copies this flag while leaving out the image bytes, so a copy can report an
        /// uploaded texture without holding any image data.
        /// </summary>
        public bool TextureAlreadyUploaded { get; set; }
        public bool RenderOnExternalWindow { get; set; }

        public bool HorizontalFlip { get; set; }
        public bool VerticalFlip { get; set; }

        public CameraLensInfo CameraLensInfo { get; set; }

        #region Constructors

        /// <summary>
        /// Calls ResetMesh after the Transform values are set, so the generated mesh is moved by
        /// tX, tY and tZ.
        /// </summary>
        public static CameraWindow CreateSpherical(double sphereRadius,
                                                    double sphereDistance,
                                                    int horizontalMeshSegments,
                                                    int verticalMeshSegments,
                                                    double yaw,
                                                    double pitch,
                                                    double roll,
                                                    double horizontalFov,
                                                    double verticalFov,
                                                    double k1,
                                                    double k2,
                                                    bool horizontalFlip,
                                                    bool verticalFlip,
                                                    double globalYaw,
                                                    double tX,
                                                    double tY,
                                                    double tZ)
        {
            // All other properties keep their defaults here: the sensor angles are 0 and ID is
            // null. Sensor angles set after this factory returns have no effect until ResetMesh is
            // called again.
            var cameraWindow = new CameraWindow();
            cameraWindow.SphereRadius = sphereRadius;
            cameraWindow.SphereDistance = sphereDistance;
            cameraWindow.HorizontalMeshSegments = horizontalMeshSegments;
            cameraWindow.VerticalMeshSegments = verticalMeshSegments;
            cameraWindow.MeshYaw = yaw;
            cameraWindow.MeshPitch = pitch;
            cameraWindow.MeshRoll = roll;
            cameraWindow.HorizontalFov = horizontalFov;
            cameraWindow.VerticalFov = verticalFov;
            cameraWindow.DeformParamater_K1 = k1;
            cameraWindow.DeformParamater_K2 = k2;
            cameraWindow.HorizontalFlip = horizontalFlip;
            cameraWindow.VerticalFlip = verticalFlip;
            cameraWindow.TransformX = tX;
            cameraWindow.TransformY = tY;
            cameraWindow.TransformZ = tZ;
            // globalYaw is not stored on the window. A later ResetMesh call has to be given the
            // same value again to rebuild the same mesh.
            cameraWindow.ResetMesh(globalYaw);

            return cameraWindow;
        }

        /// <summary>
        /// A zero value means unset and is replaced by a default: radius 20, distance 20, 39x30
        /// quads, fov 60x45. Sensor angles are added to the mesh angles, and globalYaw is added to
        /// yaw only.
        /// </summary>
        public void ResetMesh(double globalYaw)
        {
            // Zero is the only value treated as unset. A radius of 0 becomes 20, while a negative
            // radius is passed through unchanged.
            double meshSphereRadius = this.SphereRadius == 0 ? 20 : this.SphereRadius,
                   meshSphereDistance = this.SphereDistance == 0 ? 20 : this.SphereDistance;

            int quadsPerMeshHorizontal = this.HorizontalMeshSegments == 0 ? 39 : this.HorizontalMeshSegments,
                quadsPerMeshVertical = this.VerticalMeshSegments == 0 ? 30 : this.VerticalMeshSegments;

            // Yaw sums three sources. For example, MeshYaw 10, sensorYaw 5 and globalYaw 90 give a
            // yaw of 105, while pitch and roll sum only the mesh and sensor values.
            double yaw = this.MeshYaw + this.sensorYaw + globalYaw, // global yaw isn't clearly defined
                   pitch = this.MeshPitch + this.sensorPitch,
                   roll = this.MeshRoll + this.sensorRoll;

            double hFov = this.HorizontalFov == 0 ? 60 : this.HorizontalFov,
                   vFov = this.VerticalFov == 0 ? 45 : this.VerticalFov,
                   K1 = this.DeformParamater_K1,
                   K2 = this.DeformParamater_K2;
            bool hFlip = this.HorizontalFlip, vFlip = this.VerticalFlip;

            // The nullable transforms are collapsed to 0 here, so the generator always gets
            // concrete offsets.
            double tX = this.TransformX ?? 0,
                tY = this.TransformY ?? 0,
                tZ = this.TransformZ ?? 0;

            // Mesh is replaced by the new list rather than edited in place. Lists taken earlier,
            // such as by Clone, keep the old vertices. The flag set afterwards tells the drawing
            // code to rebuild its display list.
            this
                .Mesh = SquarePatchGeneratorMkII
                    .Generate(meshSphereRadius,
                                meshSphereDistance,
                                quadsPerMeshHorizontal,
                                quadsPerMeshVertical,
                                yaw,
                                pitch,
                                roll,
                                hFov,
                                vFov,
                                K1,
                                K2,
                                hFlip,
                                vFlip,
                                tX,
                                tY,
                                tZ);

            // set the recreation flag for gl lists
            this.DisplayListCreationNeeded = true;
        }

        public static CameraWindow CreateRectangular()
        {
            return null;
        }

        #endregion

        /// <summary>
        /// Shallow per vertex: the new list shares the Vertex objects. Colour, mask intensity,
        /// sensor, lens, intrinsic and image fields are not copied.
        /// </summary>
        public CameraWindow Clone()
        {
            var window = new CameraWindow();
            window.CameraType = this.CameraType;
            window.DeformParamater_K1 = this.DeformParamater_K1;
            window.DeformParamater_K2 = this.DeformParamater_K2;
            window.DeformParameter_A = this.DeformParameter_A;
            window.DeformParameter_B = this.DeformParameter_B;
            window.DeformParameter_C = this.DeformParameter_C;
            window.DeformParameter_D = this.DeformParameter_D;
            // The copy inherits the source's display list id and rebuild flag, so until ResetMesh
            // runs on it the copy refers to the same list.
            window.DisplayListCreationNeeded = this.DisplayListCreationNeeded;
            window.DisplayListID = this.DisplayListID;
            window.DrawingOrder = this.DrawingOrder;
            window.Enable = this.Enable;
            window.HorizontalFlip = this.HorizontalFlip;
            window.HorizontalFov = this.HorizontalFov;
            window.HorizontalMeshSegments = this.HorizontalMeshSegments;
            window.ID = this.ID;
            // The mask is the one object that is cloned rather than shared, so editing the copy's
            // mask leaves the source's mask unchanged.
            window.Mask = Mask == null ? null : Mask.Clone();
            window.MaskTextureID = this.MaskTextureID;
            window.MeshPitch = this.MeshPitch;
            window.MeshRoll = this.MeshRoll;
            window.MeshYaw = this.MeshYaw;
            window.RenderOnExternalWindow = this.RenderOnExternalWindow;
            window.Selected = this.Selected;
            window.SphereDistance = this.SphereDistance;
            window.SphereRadius = this.SphereRadius;
            window.StreamIndex = this.StreamIndex;
            window.TextureAlreadyUploaded = this.TextureAlreadyUploaded;
            window.TextureID = this.TextureID;
            window.URL = this.URL;
            window.VerticalFlip = this.VerticalFlip;
            window.VerticalFov = this.VerticalFov;
            window.VerticalMeshSegments = this.VerticalMeshSegments;
            window.ViewPitch = this.ViewPitch;
            window.ViewRoll = this.ViewRoll;
            window.ViewYaw = this.ViewYaw;
            window.MaskValue = this.MaskValue;
            window.BlendDown = this.BlendDown;
            window.BlendLeft = this.BlendLeft;
            window.BlendRight = this.BlendRight;
            window.BlendUp = this.BlendUp;
            window.CropDown = this.CropDown;
            window.CropLeft = this.CropLeft;
            window.CropRight = this.CropRight;
            window.CropUp = this.CropUp;
            window.TransformX = this.TransformX;
            window.TransformY = this.TransformY;
            window.TransformZ = this.TransformZ;

            // The copy always gets a non-null Mesh, which is empty when the source had none. This
            // differs from a newly constructed window, whose Mesh is null until ResetMesh runs.
            window.Mesh = new List<Vertex>();
            if (this.Mesh != null)
            {
                foreach (var v in this.Mesh)
                {
                    window.Mesh.Add(v);
                }
            }

            return window;
        }

        /// <summary>
        /// Each of these checks is true only when every value in its group is set. A partly filled
        /// group counts as the old style.
        /// </summary>
        public bool UsesNewDeformationParameters()
        {
            // For example, A, B and C set with D null gives false, and the window is treated as
            // using K1 and K2.
            return this.DeformParameter_A != null &&
                    this.DeformParameter_B != null &&
                        this.DeformParameter_C != null &&
                            this.DeformParameter_D != null;
        }

        public bool UsesNewBlendingParameters()
        {
            // For example, all four blends and three crops set with CropUp null gives false.
            return  this.BlendDown != null &&
                        this.BlendLeft != null &&
                            this.BlendRight != null &&
                                this.BlendUp != null &&
                                    this.CropLeft != null &&
                                        this.CropDown != null &&
                                            this.CropRight != null &&
                                            this.CropUp != null;
        }

        public bool UsesNewColorParameters()
        {
            // All eight colour values must be non-null. A value of 0 still counts as set, because
            // only null is treated as missing.
            return  this.ColorMin != null &&
                        this.ColorMax != null &&
                            this.Red != null &&
                                this.Green != null &&
                                    this.Blue != null &&
                                        this.Hue != null &&
                                            this.Saturation != null &&
                                                this.Value != null;
        }
    }
}
