/*
 * Builds a six-camera window configuration from a Ladybug stream file and wraps the native Ladybug
 * calls it needs, plus helpers for marshaling structs and binary-serializing images. Native calls
 * run in a fixed order: create a context and a stream context, open the stream, copy the stream's
 * embedded configuration into the context, read one image to learn its size, and initialize alpha
 * masks at that size. Then, for each of six cameras, an alpha mask is copied into a grayscale
 * image and a 3D map sampled on a 64 by 48 grid is turned into textured quads. Every native error
 * code passes through handleError, so the first failure stops the sequence with an exception. The
 * remaining types mirror native enums and structs field for field, and
 * [MarshalAs(UnmanagedType.I1)] makes each bool marshal as a single byte.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Emgu.CV;
using Emgu.CV.Structure;
using Emgu.CV.CvEnum;
using System.Drawing;
using Core.Utils.Types;
using Core.Utils.MeshGenerators;
using Core.Models.Types;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Core.Utils.LadyBug
{
    /// <summary>
    /// Static helpers only; the class holds no state, and native handles are passed in or created
    /// and destroyed within a single call.
    /// </summary>
    public class LadyBugUtils
    {
        #region constants
        /// <summary>
        /// Number of sample points across each camera's 3D map; 64 points give 63 quads per mesh
        /// row.
        /// </summary>
        const uint MESH_COLS = 64;
        /// <summary>
        /// Number of sample points down each camera's 3D map; 48 rows give 47 quad rows, so each
        /// camera mesh has 63 * 47 = 2961 quads and 11844 vertices.
        /// </summary>
        const uint MESH_ROWS = 48;
        #endregion

        #region Kernel 32
        // use this Win32 method directly to copy unmanaged pointers
        [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
        public static extern void CopyMemory(IntPtr dest, IntPtr src, uint count);
        #endregion

        #region public

        /// <summary>
        /// Serializable pair of a camera property and the float value to set it to.
        /// </summary>
        [Serializable]
        public class SerializableSetLadybugProperty
        {
            public LadybugProperty property;
            public float value;
        }

        /// <summary>
        /// Determine the version of the camera based on the image column and rows.
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        public static LadybugVersion version(ref LadybugImage image)
        {
            // Stays Ladybug_unknown unless the pixel count matches a declared enum value exactly.
            LadybugVersion result = LadybugVersion.Ladybug_unknown;

            // The match is on cols * rows alone, so swapped dimensions give the same product and
            // the same version; the uint product is cast to int before the lookup.
            if (Enum.IsDefined(typeof(LadybugVersion), (int)(image.uiCols * image.uiRows)))
            {
                result = (LadybugVersion)(image.uiCols * image.uiRows);
            }

            return result;
        }

        /// <summary>
        /// Utility method to investigate the error state from a ladybug function call.
        /// </summary>
        /// <param name="errorCode"></param>
        static public void handleError(LadybugError errorCode)
        {
            // Callers chain native calls and check each result, so any code other than LADYBUG_OK
            // stops the chain at the first failure with a LadybugException that carries the code.
            if (errorCode != LadybugError.LADYBUG_OK)
            {
                throw new LadybugException(errorCode);
            }
        }

        /// <summary>
		/// Support the conversion from byte[] to a specific struct
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="data"></param>
        /// <param name="offset"></param>
		/// <returns></returns>
        static public T ToStruct<T>(byte[] data, int offset = 0) where T : struct
        {
            // Marshaled size of T, which can differ from the managed size because of MarshalAs
            // attributes and fixed buffers.
            int size = Marshal.SizeOf(typeof(T));

            // The ArraySegment copies exactly size bytes starting at offset into a new array, so
            // data itself is never pinned; it throws ArgumentException when offset + size exceeds
            // data.Length.
            GCHandle handle = GCHandle.Alloc(
               new ArraySegment<byte>(data, offset, size).ToArray(),
               GCHandleType.Pinned);

            // Reads the pinned copy as native memory; pinning keeps the garbage collector from
            // moving it during the read.
            T result = (T)Marshal.PtrToStructure(
               handle.AddrOfPinnedObject(),
               typeof(T));

            // Unpins the copy; the returned struct no longer refers to it.
            handle.Free();

            return result;
        }

        /// <summary>
        /// Convert a types that is marked as refstruct to a byte array.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="s"></param>
        /// <returns></returns>
        static public byte[] ToBytes<T>(T s) where T : struct
        {
            // Uses the same marshaled size as ToStruct, so ToBytes and ToStruct round-trip the
            // same layout.
            int size = Marshal.SizeOf(typeof(T));

            // The managed result array, sized to exactly one marshaled T.
            byte[] result = new Byte[size];

            // now copy the struct to unmanaged memory so it can be copied out to a managed byte array
            IntPtr p = Marshal.AllocHGlobal(size);

            // copy the struct into unmanaged memory
            Marshal.StructureToPtr(s, p, true);

            // copy the unmanaged byte array into a managed byte array
            Marshal.Copy(p, result, 0, size);

            // free the unmanaged memory
            Marshal.FreeHGlobal(p);

            // The result always has Marshal.SizeOf(T) bytes, which Persist relies on when it
            // copies into place.
            return result;
        }

        /// <summary>
        /// Override an array with a given struct.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <param name="s"></param>
        /// <param name="offset"></param>
        static public void Persist<T>(byte[] data, T s, int offset = 0) where T : struct
        {
            // Bytes to overwrite, equal to the length that ToBytes returns.
            int size = Marshal.SizeOf(typeof(T));

            // Serializes s through unmanaged memory into a new array before copying it into place.
            byte[] temp = ToBytes<T>(s);

            // Overwrites data[offset] through data[offset + size - 1] and leaves the other bytes
            // untouched; it throws if data is too short. Persist(data, s, k) followed by
            // ToStruct<T>(data, k) reads back the same marshaled fields.
            Buffer.BlockCopy(temp, 0, data, offset, size);
        }

        /// <summary>
		/// Serialize Ladybug raw image into a byte array
		/// </summary>
		/// <param name="img">Ladybug raw image</param>
		/// <returns></returns>
		static public byte[] SerializeToByteArray(SerializableLadybugImage img)
        {
            // The stream is disposed after ToArray has copied out the written bytes.
            using (MemoryStream memStream = new MemoryStream())
            {
                // BinaryFormatter needs SerializableLadybugImage and everything it references to
                // be serializable; otherwise Serialize throws SerializationException.
                IFormatter binFormatter = new BinaryFormatter();

                // Serialize the data
                binFormatter.Serialize(memStream, img);

                // Return the serialized data
                return memStream.ToArray();
            }
        }

        /// <summary>
        /// Serialize the Ladybug raw image into a stream
        /// </summary>
        /// <param name="img">Ladybug raw image</param>
        /// <param name="stream">Data stream</param>
        static public void SerializeToStream(SerializableLadybugImage img, Stream stream)
        {
            // Writes at the stream's current position and leaves it open and unflushed; the caller
            // owns the stream.
            IFormatter binFormatter = new BinaryFormatter();

            // Serialize the data
            binFormatter.Serialize(stream, img);
        }

        /// <summary>
		/// Deserialize a stream to a Ladybug raw image.
		/// </summary>
		/// <param name="stream">Data stream</param>
		/// <returns>Ladybug raw image</returns>
		static public SerializableLadybugImage DeserializeFromStream(Stream stream)
        {
            // Reads one object from the stream's current position; the cast throws
            // InvalidCastException if that object is of another type.
            IFormatter binFormatter = new BinaryFormatter();

            // Deserialize the data back into an object
            SerializableLadybugImage image = (SerializableLadybugImage)binFormatter.Deserialize(stream);

            // The stream is left positioned after the object, so several images written in a row
            // can be read back in a row.
            return image;
        }

        /// <summary>
		/// Deserialize a byte array to Ladybug raw image
		/// </summary>
		/// <param name="data">Byte array</param>
		/// <returns>Ladybug raw image</returns>
		static public SerializableLadybugImage DeserializeFromByteArray(byte[] data)
        {
            // Wraps data without copying it; deserialization starts at byte 0.
            using (MemoryStream memStream = new MemoryStream(data))
            {
                // Uses the same formatter type as the serializers, so output from
                // SerializeToByteArray reads back here.
                IFormatter binFormatter = new BinaryFormatter();

                // Deserialize the data back into an object
                SerializableLadybugImage image = (SerializableLadybugImage)binFormatter.Deserialize(memStream);

                return image;
            }
        }

        /// <summary>
        /// Create the camera configuration from a stream file.
        /// </summary>
        /// <param name="pgrFileName"></param>
        /// <returns></returns>
        static public CameraWindowConfiguration CreateLadybugConfiguration(string pgrFileName)
        {
            #region load the configuration and the initialization
            // Main processing context; the mask and 3D-map calls in the overloads below run
            // against it.
            IntPtr context;
            // Each native call is checked at once, so a later step never runs on a context that
            // failed to be created.
            LadybugError error = Ladybug.CreateContext(out context);
            handleError(error);

            // Separate context for reading the stream file.
            IntPtr streamContext;
            error = Ladybug.CreateStreamContext(out streamContext);
            handleError(error);
            // Opens pgrFileName for reading; this must succeed before the stream's configuration
            // and images can be read.
            error = Ladybug.InitializeStreamForReading(streamContext, pgrFileName, false);
            handleError(error);
            #endregion

            // The try begins only after all three setup calls have succeeded.
            try
            {
                // Delegates to the overload that moves the stream's configuration into the context
                // and builds the windows.
                return LadyBugUtils.CreateLadybugConfiguration(context, streamContext);
            }
            finally
            {
                #region clean up
                // Runs whether or not configuration building throws; the stream context is
                // destroyed before the main context.
                Ladybug.DestroyStreamContext(ref streamContext);
                Ladybug.DestroyContext(ref context);
                #endregion
            }
        }

        /// <summary>
        /// Stub to load the configuration from the stream to the ladybug context.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="streamContext"></param>
        /// <returns></returns>
        public static CameraWindowConfiguration CreateLadybugConfiguration(IntPtr context, IntPtr streamContext)
        {
            #region create the mask parameterization
            // load the configuration file from the stream context and send it to the ladybug context
            string tempConfigurationFile = Path.GetTempFileName();
            // Writes the configuration stored in the stream to a temporary file path, because
            // LoadConfig reads its configuration from a file.
            LadybugError error = Ladybug.GetStreamConfigFile(streamContext, tempConfigurationFile);
            handleError(error);

            // Loads that file into the main context before the image read and before any mask or
            // 3D-map call on the context.
            error = Ladybug.LoadConfig(context, tempConfigurationFile);
            handleError(error);


            LadybugImage image;
            // Reads the next image from the stream; only its uiCols and uiRows are used below, to
            // size the masks and meshes.
            error = Ladybug.ReadImageFromStream(streamContext, out image);
            handleError(error);
            #endregion

            #region create the camera configuration

            // Builds the windows, then overwrites the default name and description.
            CameraWindowConfiguration configuration = CreateLadybugConfiguration(context, ref image);
            configuration.Name = "LB Configuration";
            configuration.Description = "Standard 6 camera setup configuration for the LB camera.";

            #endregion

            return configuration;
        }

        /// <summary>
        /// Works on any context that already has a configuration loaded and on any image whose
        /// dimensions set the mask and mesh size.
        /// </summary>
        public static CameraWindowConfiguration CreateLadybugConfiguration(IntPtr context, ref LadybugImage image)
        {
            CameraWindowConfiguration configuration = new CameraWindowConfiguration();

            #region create the mask parameterization
            // Masks are initialized at the image's column and row size, and GetLadybugMask later
            // requests exactly that size, so both calls must use the same dimensions.
            LadybugError error = Ladybug.InitializeAlphaMasks(context, image.uiCols, image.uiRows, false);
            handleError(error);
            #endregion

            // Native camera indices run from 0 to 5, while window IDs and stream indices are
            // one-based.
            for (uint cameraIndex = 0; cameraIndex < 6; ++cameraIndex)
            {
                #region create the camera window
                CameraWindow window = new CameraWindow();

                // For cameraIndex 0 this gives ID "Camera 1", StreamIndex 1 and DrawingOrder 1;
                // for index 5 it gives "Camera 6" and 6.
                window.ID = "Camera " + (cameraIndex + 1).ToString();
                window.StreamIndex = (int)(1 + cameraIndex);
                window.DrawingOrder = window.StreamIndex;


                // A 64 by 48 sample grid over the full image, turned into quads in texture space.
                List<Vertex> vertices = GetLadybugMesh(context, cameraIndex, LadyBugUtils.MESH_COLS, LadyBugUtils.MESH_ROWS, image.uiCols, image.uiRows);
                window.Mask = GetLadybugMask(context, cameraIndex, image.uiCols, image.uiRows);

                window.Mesh = vertices;

                configuration.CameraWindows.Add(window);
                #endregion
            }

            return configuration;
        }
        #endregion

        #region 3d points
        /// <summary>
        /// Returns a flat list of quads, each taking four consecutive vertices: top-left,
        /// top-right, bottom-right, bottom-left in grid order.
        /// </summary>
        private static List<Vertex> GetLadybugMesh(IntPtr context, uint cameraId, uint meshCols, uint meshRows, uint imageCols, uint imageRows)
        {
            LadybugPoint3d[] points = GetLadybugPoint3ds(context, cameraId, meshCols, meshRows, imageCols, imageRows);

            List<Vertex> vertices = new List<Vertex>();
            // Stops one short of the last row and column because each cell needs its right and
            // lower neighbours; with 48 by 64 points this gives 47 by 63 cells.
            for (int row = 0; row < meshRows - 1; ++row)
            {
                for (int col = 0; col < meshCols - 1; ++col)
                {
                    #region create the vertex for each squres
                    // Points are stored row by row, so with 64 columns the cell at row 2, column 5
                    // uses indices 133 and 134 on top and 198 and 197 below.
                    LadybugPoint3d p1 = points[row * meshCols + col];
                    LadybugPoint3d p2 = points[row * meshCols + col + 1];
                    LadybugPoint3d p3 = points[(row + 1) * meshCols + col + 1];
                    LadybugPoint3d p4 = points[(row + 1) * meshCols + col];

                    // Texture coordinates are scaled to 0 through 1 across the grid; with 64
                    // columns, column 31 gives u = 31/63, about 0.492, and the last right edge
                    // gives 63/63 = 1.0.
                    double p1u = (double)col / (double)(meshCols - 1);
                    double p1v = (double)row / (double)(meshRows - 1);

                    double p2u = (double)(col + 1) / (double)(meshCols - 1);
                    double p2v = (double)row / (double)(meshRows - 1);

                    double p3u = (double)(col + 1) / (double)(meshCols - 1);
                    double p3v = (double)(row + 1) / (double)(meshRows - 1);

                    double p4u = (double)col / (double)(meshCols - 1);
                    double p4v = (double)(row + 1) / (double)(meshRows - 1);

                    // Corners are built in the same order in which they are added, so the winding
                    // stays the same for every quad.
                    Vertex v1 = CreateVertex(p1, p1u, p1v);
                    Vertex v2 = CreateVertex(p2, p2u, p2v);
                    Vertex v3 = CreateVertex(p3, p3u, p3v);
                    Vertex v4 = CreateVertex(p4, p4u, p4v);

                    vertices.Add(v1);
                    vertices.Add(v2);
                    vertices.Add(v3);
                    vertices.Add(v4);
                    #endregion
                }
            }

            return vertices;
        }

        /// <summary>
        /// Remaps axes: vertex X takes the point's Y, vertex Y takes its Z, and vertex Z takes its
        /// X; the texture coordinates are narrowed to float.
        /// </summary>
        static private Vertex CreateVertex(LadybugPoint3d p1, double p1u, double p1v)
        {
            Vertex v1 = new Vertex();
            v1.X = p1.fY;
            v1.Y = p1.fZ;
            v1.Z = p1.fX;
            v1.S = (float)p1u;
            v1.T = (float)p1v;

            return v1;
        }
        #endregion

        #region meshing
        /// <summary>
        /// Looks up a point in a row-major list; it throws ArgumentOutOfRangeException when r *
        /// cols + c is outside the list.
        /// </summary>
        private static MeshVertex GetRowColumnVertex(List<MeshVertex> points, int r, int c, int cols)
        {
            return points[r * cols + c];
        }
        #endregion

        #region masking
        /// <summary>
        /// Returns a new width by height single-channel mask that owns its own pixel buffer, copied
        /// from the buffer the native call returns.
        /// </summary>
        public static unsafe Image<Gray, byte> GetLadybugMask(IntPtr context, uint camera, uint width, uint height)
        {
            byte* ptr;
            // The native call fills in ptr; this method only reads that buffer and never frees it.
            LadybugError error = Ladybug.GetAlphaMask(context, camera, width, height, out ptr);
            handleError(error);

            // the mask
            Image<Gray, byte> mask = new Image<Gray, byte>((int)width, (int)height);

            // Copies width * height bytes as one contiguous block into the image's pixel data.
            CopyMemory(mask.MIplImage.imageData, new IntPtr(ptr), (uint)(width * height));
            return mask;
        }
        #endregion

        #region Ladybug 3D point reading
        /// <summary>
        /// Returns meshRows * meshCols points in row-major order, one per grid sample over the
        /// camera's image.
        /// </summary>
        private static unsafe LadybugPoint3d[] GetLadybugPoint3ds(IntPtr context,
                                                                  uint cameraId,
                                                                  uint meshCols,
                                                                  uint meshRows,
                                                                  uint imageCols,
                                                                  uint imageRows)
        {
            // 48 * 64 = 3072 entries with the default grid.
            LadybugPoint3d[] points = new LadybugPoint3d[meshRows * meshCols];
            LadybugImage3d* ladybugImage3D;
            // The native call returns a 3D image struct whose ppoints field addresses the point
            // array.
            LadybugError error = Ladybug.Get3dMap(context, cameraId, meshCols, meshRows, imageCols, imageRows, false, out ladybugImage3D);
            handleError(error);

            #region copy and context the array
            // The native 3d image holds a pointer to the points array.
            // First we copy the ppoints array to a temporary byte array, and convert the byte array into
            // a structure array.

            int size = Marshal.SizeOf(typeof(LadybugPoint3d));
            // Total bytes of the point array: point count times the marshaled size of one point.
            int length = (int)(meshRows * meshCols * size);
            byte[] temp = new byte[length];
            // Copies the whole native point array into managed memory in a single call before any
            // point is decoded.
            Marshal.Copy(new IntPtr(ladybugImage3D->ppoints), temp, 0, length);
            MemoryStream stream = new MemoryStream(temp);
            BinaryReader reader = new BinaryReader(stream);

            // Each pass reads the next size-byte slice, because ReadBytes advances the stream, and
            // converts it to a struct through a short-lived pinned handle, as ToStruct does.
            for (int i = 0; i < points.Length; ++i)
            {
                byte[] pointByteArray = reader.ReadBytes(size);
                GCHandle handle = GCHandle.Alloc(pointByteArray, GCHandleType.Pinned);
                points[i] = (LadybugPoint3d)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(LadybugPoint3d));
                handle.Free();
            }
            // Closing the reader also closes the underlying stream, which is then disposed.
            reader.Close();
            stream.Dispose();
            #endregion


            return points;
        }
        #endregion

        #region metadata

        /// <summary>
        /// Serializable holder for one Bitmap per camera.
        /// </summary>
        [Serializable]
        public struct SerializebleLadybugImages
        {
            public Bitmap[] cams;
        }
        #endregion
    }


    /// <summary>
    /// Result codes, with 0 for success and higher values for distinct failures.
    /// </summary>
    public enum CameraGUIError
    {
        PGRCAMGUI_OK = 0,
        PGRCAMGUI_FAILED = 1,
        PGRCAMGUI_COULD_NOT_CREATE_DIALOG = 2,
        PGRCAMGUI_INVALID_ARGUMENT = 3,
        PGRCAMGUI_INVALID_CONTEXT = 4,
        PGRCAMGUI_MEMORY_ALLOCATION_ERROR = 5,
        PGRCAMGUI_INTERNAL_CAMERA_ERROR = 6
    }

    /// <summary>
    /// Selects the camera family type.
    /// </summary>
    public enum CameraGUIType
    {
        PGRCAMGUI_TYPE_PGRFLYCAPTURE = 0,
        PGRCAMGUI_TYPE_DIGICLOPS = 1,
        PGRCAMGUI_TYPE_LADYBUG = 2
    }

    /// <summary>
    /// Output values returned by an image conversion call; the one-byte bool keeps the layout
    /// matching the native struct.
    /// </summary>
    public struct ConvertImageOutput
    {
        public float gainRed_Value;
        public float gainBlue_Value;
        public float gainApplied;
        [MarshalAs(UnmanagedType.I1)]
        public bool targetMeanReach;
    }

    /// <summary>
    /// Serial time-sync settings; the two bools are one byte each and are followed by a 32-bit baud
    /// rate.
    /// </summary>
    public struct GpsTimeSyncSettings
    {
        [MarshalAs(UnmanagedType.I1)]
        public bool enablePps;
        [MarshalAs(UnmanagedType.I1)]
        public bool enableGpsTimeSync;
        public uint baudRate;
    }


    /// <summary>
    /// Fields are marshaled in declaration order, so reordering, removing or retyping any field
    /// changes the layout and misreads every later field.
    /// </summary>
    public struct LadybugAdjustmentParameters
    {
        [MarshalAs(UnmanagedType.I1)]
        public bool doAdjustment;
        [MarshalAs(UnmanagedType.I1)]
        public bool blackLevelAdjustmentType;
        public float blackLevel;
        public LadybugGainAdjustmentType gainAdjustmentType;
        public LadybugAutoExposureRoi gainRoi;
        [MarshalAs(UnmanagedType.I1)]
        public bool considerGammaInGainAdjustment;
        public float gainManualValue;
        public float exposureTarget;
        public float exposureCompensation;
        public LadybugAdjustmentType whiteBalanceAdjustmentType;
        public float gainRed_ManualValue;
        public float gainBlue_ManualValue;
        [MarshalAs(UnmanagedType.I1)]
        public bool gammaAdjustmentType;
        public float gammaManualValue;
        public LadybugSmearCorrectionType smearAlgo;
        [MarshalAs(UnmanagedType.I1)]
        public bool noiseReduction;
        public float saturation;
        public LadybugAdjustmentType blackLevellingType;
        public LadybugAdjustmentType whiteLevellingType;
        public double blackPointManual;
        public double whitePointManual;
    }

    /// <summary>
    /// Indices that name the float and double fields of the adjustment parameters;
    /// LADYBUG_ADJUSTMENT_PARAMETERS_SIZE equals the number of indices, 8.
    /// </summary>
    public enum LadybugAdjustmentParametersField
    {
        LADYBUG_ADJUSTMENT_PARAMETERS_BLACKLEVEL = 0,
        LADYBUG_ADJUSTMENT_PARAMETERS_GAIN_MANUAL_VALUE = 1,
        LADYBUG_ADJUSTMENT_PARAMETERS_EXPOSURE_TARGET = 2,
        LADYBUG_ADJUSTMENT_PARAMETERS_EXPOSURE_COMPENSATION = 3,
        LADYBUG_ADJUSTMENT_PARAMETERS_GAIN_RED_MANUAL_VALUE = 4,
        LADYBUG_ADJUSTMENT_PARAMETERS_GAIN_BLUE_MANUAL_VALUE = 5,
        LADYBUG_ADJUSTMENT_PARAMETERS_GAMMA_MANUAL_VALUE = 6,
        LADYBUG_ADJUSTMENT_PARAMETERS_SATURATION = 7,
        LADYBUG_ADJUSTMENT_PARAMETERS_SIZE = 8
    }

    /// <summary>
    /// DISABLE, AUTOMATIC and MANUAL are the usable modes; LADYBUG_ADJUSTMENT_TYPE_SIZE counts them
    /// and is not a mode.
    /// </summary>
    public enum LadybugAdjustmentType
    {
        DISABLE = 0,
        AUTOMATIC = 1,
        MANUAL = 2,
        LADYBUG_ADJUSTMENT_TYPE_SIZE = 3
    }

    /// <summary>
    /// Members without explicit values get 0 through 3 in order; the SIZE member is a count, not a
    /// region.
    /// </summary>
    public enum LadybugAutoExposureRoi
    {
        LADYBUG_AUTO_EXPOSURE_ROI_FULL_IMAGE,
        LADYBUG_AUTO_EXPOSURE_ROI_BOTTOM_50,
        LADYBUG_AUTO_EXPOSURE_ROI_TOP_50,
        LADYBUG_AUTO_EXPOSURE_ROI_SIZE,
        LADYBUG_AUTO_EXPOSURE_ROI_FORCE_QUADLET = 2147483647
    }

    /// <summary>
    /// The FORCE_QUADLET member, set to int.MaxValue, mirrors the native enum and is not a
    /// selectable range.
    /// </summary>
    public enum LadybugAutoShutterRange
    {
        LADYBUG_AUTO_SHUTTER_DRIVE_HIGHWAY = 0,
        LADYBUG_AUTO_SHUTTER_DRIVE_CITY = 1,
        LADYBUG_AUTO_SHUTTER_INDOOR = 2,
        LADYBUG_AUTO_SHUTTER_LOW_NOISE = 3,
        LADYBUG_AUTO_SHUTTER_CUSTOM = 4,
        LADYBUG_AUTO_SHUTTER_FORCE_QUADLET = 2147483647
    }

    public enum LadybugBusSpeed
    {
        LADYBUG_S100 = 0,
        LADYBUG_S200 = 1,
        LADYBUG_S400 = 2,
        LADYBUG_S800 = 3,
        LADYBUG_S1600 = 4,
        LADYBUG_S3200 = 5,
        LADYBUG_S_FASTEST = 6,
        /// <summary>
        /// -1 reads back as 0xFFFFFFFF when the enum is viewed as an unsigned 32-bit value.
        /// </summary>
        LADYBUG_SPEED_UNKNOWN = -1, // 0xFFFFFFFF
        LADYBUG_SPEED_FORCE_QUADLET = 2147483647
    }

    /// <summary>
    /// Single-bit values that can be combined, e.g. LADYBUG_UNIT_0 | LADYBUG_UNIT_2 = 5;
    /// LADYBUG_ALL_UNITS sets the low eight bits, which include all six unit bits (63).
    /// </summary>
    public enum LadybugCameraBits
    {
        LADYBUG_UNIT_0 = 1,
        LADYBUG_UNIT_1 = 2,
        LADYBUG_UNIT_2 = 4,
        LADYBUG_UNIT_3 = 8,
        LADYBUG_UNIT_4 = 16, // 0x00000010
        LADYBUG_UNIT_5 = 32, // 0x00000020
        LADYBUG_ALL_UNITS = 255 // 0x000000FF
    }

    /// <summary>
    /// Camera description filled by native code; field order and the fixed string sizes must match
    /// the native struct.
    /// </summary>
    public struct LadybugCameraInfo
    {
        public uint serialBase;
        public uint serialHead;
        [MarshalAs(UnmanagedType.I1)]
        public bool bIsColourCamera;
        public LadybugDeviceType deviceType;
        /// <summary>
        /// ByValTStr stores the string inline as 256 characters; at most 255 characters plus a
        /// terminator fit, and longer strings are truncated.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string pszModelName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string pszSensorInfo;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string pszVendorName;
        public int iDCAMVer;
        public int iBusNum;
        public int iNodeNum;
        public LadybugBusSpeed maxBusSpeed;
        public LadybugInterfaceType interfaceType;
        public uint firmwareMajor;
        public uint firmwareMinor;
        public uint firmwareBuildType;
        public uint firmwareBuildNum;
    }

    public struct LadybugColorCorrectionParams
    {
        public int iHue;
        public int iSaturation;
        public int iIntensity;
        public int iRed;
        public int iGreen;
        public int iBlue;
        /// <summary>
        /// Inline block of 25 ints (100 bytes) that keeps the struct at the native length; fixed
        /// buffers require an unsafe context.
        /// </summary>
        public unsafe fixed int reserved[25];
    }

    /// <summary>
    /// Values are passed as plain integers, so the explicit numbers must stay as they are.
    /// </summary>
    public enum LadybugColorProcessingMethod
    {
        LADYBUG_DISABLE = 0,
        LADYBUG_EDGE_SENSING = 1,
        LADYBUG_NEAREST_NEIGHBOR_FAST = 2,
        LADYBUG_RIGOROUS = 3,
        LADYBUG_DOWNSAMPLE4 = 4,
        LADYBUG_DOWNSAMPLE16 = 5,
        LADYBUG_MONO = 6,
        LADYBUG_HQLINEAR = 7,
        LADYBUG_HQLINEAR_GPU = 8,
        LADYBUG_DIRECTIONAL_FILTER = 9,
        LADYBUG_WEIGHTED_DIRECTIONAL_FILTER = 10,
        LADYBUG_COLOR_FORCE_QUADLET = 2147483647
    }

    /// <summary>
    /// LADYBUG_NUM_FEATURES counts the features and is not a feature.
    /// </summary>
    public enum LadybugContextFeature
    {
        LADYBUG_FEATURE_GPU_ACCELERATION = 0,
        LADYBUG_NUM_FEATURES = 1,
    }

    /// <summary>
    /// LADYBUG_NUM_DATAFORMATS (15) counts the formats, and LADYBUG_DATAFORMAT_ANY (16) lies past
    /// that count.
    /// </summary>
    public enum LadybugDataFormat
    {
        LADYBUG_DATAFORMAT_RAW8 = 1,
        LADYBUG_DATAFORMAT_JPEG8 = 2,
        LADYBUG_DATAFORMAT_COLOR_SEP_RAW8 = 3,
        LADYBUG_DATAFORMAT_COLOR_SEP_JPEG8 = 4,
        LADYBUG_DATAFORMAT_HALF_HEIGHT_RAW8 = 5,
        LADYBUG_DATAFORMAT_COLOR_SEP_HALF_HEIGHT_JPEG8 = 6,
        LADYBUG_DATAFORMAT_RAW16 = 7,
        LADYBUG_DATAFORMAT_COLOR_SEP_JPEG12 = 8,
        LADYBUG_DATAFORMAT_HALF_HEIGHT_RAW16 = 9,
        LADYBUG_DATAFORMAT_COLOR_SEP_HALF_HEIGHT_JPEG12 = 10, // 0x0000000A
        LADYBUG_DATAFORMAT_RAW12 = 11, // 0x0000000B
        LADYBUG_DATAFORMAT_HALF_HEIGHT_RAW12 = 12, // 0x0000000C
        LADYBUG_DATAFORMAT_COLOR_SEP_JPEG12_PROCESSED = 13, // 0x0000000D
        LADYBUG_DATAFORMAT_COLOR_SEP_HALF_HEIGHT_JPEG12_PROCESSED = 14, // 0x0000000E
        LADYBUG_NUM_DATAFORMATS = 15, // 0x0000000F
        LADYBUG_DATAFORMAT_ANY = 16, // 0x00000010
        LADYBUG_DATAFORMAT_FORCE_QUADLET = 2147483647
    }

    /// <summary>
    /// LADYBUG_DEVICE_UNKNOWN (6) follows the last named device.
    /// </summary>
    public enum LadybugDeviceType
    {
        LADYBUG_DEVICE_LADYBUG = 0,
        LADYBUG_DEVICE_COMPRESSOR = 1,
        LADYBUG_DEVICE_LADYBUG3 = 2,
        LADYBUG_DEVICE_LADYBUG5 = 3,
        LADYBUG_DEVICE_LADYBUG5P = 4,
        LADYBUG_DEVICE_LADYBUG6 = 5,
        LADYBUG_DEVICE_UNKNOWN = 6,
        LADYBUG_DEVICE_FORCE_QUADLET = 2147483647
    }

    /// <summary>
    /// Three distances followed by 26 reserved ints (104 bytes) inline.
    /// </summary>
    public struct LadybugDynamicStitchingParams
    {
        public double dMinimumDistance;
        public double dMaximumDistance;
        public double dDefaultDistance;
        public unsafe fixed int reserved[26];
    }

    /// <summary>
    /// handleError accepts only LADYBUG_OK; every other member becomes a LadybugException, and
    /// LADYBUG_NUM_LADYBUG_ERRORS is a count, not an error.
    /// </summary>
    public enum LadybugError
    {
        LADYBUG_OK = 0,
        LADYBUG_FAILED = 1,
        LADYBUG_INVALID_ARGUMENT = 2,
        LADYBUG_INVALID_CONTEXT = 3,
        LADYBUG_NOT_IMPLEMENTED = 4,
        LADYBUG_NOT_SUPPORTED = 5,
        LADYBUG_ALREADY_INITIALIZED = 6,
        LADYBUG_ALREADY_STARTED = 7,
        LADYBUG_COULD_NOT_OPEN_FILE = 8,
        LADYBUG_MEMORY_ALLOC_ERROR = 9,
        LADYBUG_ERROR_DISK_NOT_ENOUGH_SPACE = 10,
        LADYBUG_STREAM_FILE_NOT_OPENED = 11,
        LADYBUG_INVALID_STREAM_FILE_NAME = 12,
        LADYBUG_INVALID_STREAM_VERSION = 13,
        LADYBUG_NOT_INITIALIZED = 14,
        LADYBUG_NOT_STARTED = 15,
        LADYBUG_MAX_BANDWIDTH_EXCEEDED = 16,
        LADYBUG_INVALID_VIDEO_SETTING = 17,
        LADYBUG_NEED_RECTIFY_RESOLUTION = 18,
        LADYBUG_DEPRECATED = 19,
        LADYBUG_IMAGE_TOO_SMALL = 20,
        LADYBUG_TIMEOUT = 21,
        LADYBUG_TOO_MANY_LOCKED_BUFFERS = 22,
        LADYBUG_CALIBRATION_FILE_NOT_FOUND = 23,
        LADYBUG_JPEG_ERROR = 24,
        LADYBUG_JPEG_HEADER_ERROR = 25,
        LADYBUG_JPEG_INCOMPLETE_COMPRESSION = 26,
        LADYBUG_JPEG_NO_IMAGE = 27,
        LADYBUG_CORRUPTED_IMAGE_DATA = 28,
        LADYBUG_OFFSCREEN_BUFFER_INIT_ERROR = 29,
        LADYBUG_FRAMEBUFFER_UNSUPPORTED_FORMAT = 30,
        LADYBUG_FRAMEBUFFER_INCOMPLETE = 31,
        LADYBUG_GPS_COULD_NOT_BE_STARTED = 32,
        LADYBUG_GPS_NOT_STARTED = 33,
        LADYBUG_GPS_NO_DATA = 34,
        LADYBUG_GPS_NO_DATA_FOR_THIS_SENTENCE = 35,
        LADYBUG_GPS_COMM_PORT_IN_USE = 36,
        LADYBUG_GPS_COMM_PORT_DOES_NOT_EXIST = 37,
        LADYBUG_OPENGL_DISPLAYLIST_NOT_INITIALIZED = 38,
        LADYBUG_OPENGL_TEXTUREIMAGE_NOT_UPDATED = 39,
        LADYBUG_INVALID_OPENGL_DEVICE_CONTEXT = 40,
        LADYBUG_INVALID_OPENGL_RENDERING_CONTEXT = 41,
        LADYBUG_INVALID_OPENGL_TEXTURE = 42,
        LADYBUG_INVALID_OPENGL_OPERATION = 43,
        LADYBUG_NOT_ENOUGH_RESOURCE_FOR_OPENGL_TEXTURE = 44,
        LADYBUG_SHARING_DISPLAYLIST_FAILED = 45,
        LADYBUG_INVALID_OFFSCREEN_BUFFER_SIZE = 46,
        LADYBUG_STILL_WORKING = 47,
        LADYBUG_CORRUPTED_PGR_STREAM = 48,
        LADYBUG_GPU_CUDA_DRIVER_ERROR = 49,
        LADYBUG_NO_CUDA_DEVICE = 50,
        LADYBUG_GPU_ERROR = 51,
        LADYBUG_LOW_LEVEL_FAILURE = 52,
        LADYBUG_REGISTER_FAILED = 53,
        LADYBUG_ISOCH_FAILED = 54,
        LADYBUG_RETRIEVE_BUFFER_FAILED = 55,
        LADYBUG_IMAGE_LIBRARY_FAILED = 56,
        LADYBUG_BUS_MASTER_FAILED = 57,
        LADYBUG_ERROR_UNKNOWN = 58,
        LADYBUG_BAD_VOLTAGE = 59,
        LADYBUG_BAD_INTERFACE = 60,
        LADYBUG_OVEREXPOSED = 61,
        LADYBUG_INTERNAL_ERROR = 62,
        LADYBUG_NO_OVERLAP = 63,
        LADYBUG_INVALID_CONFIG_FILE = 64,
        LADYBUG_NUM_LADYBUG_ERRORS = 65,
        LADYBUG_ERROR_FORCE_QUADLET = 2147483647
    }

    /// <summary>
    /// LADYBUG_NUM_FEATURE_STATUSES counts the statuses and is not a status.
    /// </summary>
    public enum LadybugFeatureStatus
    {
        LADYBUG_FEATURE_STATUS_OK = 0,
        LADYBUG_FEATURE_STATUS_NOT_SUPPORTED = 1,
        LADYBUG_FEATURE_STATUS_OLD_GPU_DRIVER = 2,
        LADYBUG_NUM_FEATURE_STATUSES = 3,
    }

    /// <summary>
    /// Both parameter structs are embedded inline and followed by two one-byte bools, so changing
    /// either nested struct changes this struct's layout.
    /// </summary>
    public struct LadybugFullAdjustmentParameters
    {
        public LadybugAdjustmentParameters postProcessingParams;
        public LadybugToneMappingParams toneMappingParams;
        [MarshalAs(UnmanagedType.I1)]
        public bool isSharpeningEnabled;
        [MarshalAs(UnmanagedType.I1)]
        public bool isFalseColorRemovalEnabled;
    }

    /// <summary>
    /// Output file format selector.
    /// </summary>
    public enum LadybugGPSFileType
    {
        LADYBUG_GPS_TXT = 0,
        LADYBUG_GPS_HTML = 1,
        LADYBUG_GPS_KML = 2,
        LADYBUG_GPS_FILE_TYPE_FORCE_QUADLET = 2147483647
    }

    /// <summary>
    /// Gain modes; LADYBUG_GAIN_ADJUSTMENT_TYPE_SIZE is a count, not a mode.
    /// </summary>
    public enum LadybugGainAdjustmentType
    {
        GAIN_DISABLE = 0,
        GAIN_MANUAL = 1,
        GAIN_FIX_EXPOSURE = 2,
        GAIN_AUTOMATIC_COMPENSATION = 3,
        GAIN_AUTOMATIC_COMPENSATION_INDEPENDENT = 4,
        LADYBUG_GAIN_ADJUSTMENT_TYPE_SIZE = 5
    }

    /// <summary>
    /// Four encoding values followed by 256 reserved uints (1024 bytes) inline.
    /// </summary>
    public struct LadybugH264Option
    {
        public float frameRate;
        public uint width;
        public uint height;
        public uint bitrate;
        public unsafe fixed uint reserved[256];
    }

    /// <summary>
    /// Image record filled by native reads; uiCols and uiRows drive version detection and the mask
    /// and mesh sizes in LadyBugUtils.
    /// </summary>
    public struct LadybugImage
    {
        public uint uiCols;
        public uint uiRows;
        public LadybugImageBorder imageBorder;
        public uint uiFullCols;
        public uint uiFullRows;
        public LadybugDataFormat dataFormat;
        public LadybugResolution resolution;
        public LadybugTimestamp timeStamp;
        public LadybugImageInfo imageInfo;
        public LadybugImageHeader imageHeader;
        /// <summary>
        /// Raw pointer into memory that native code provides; this struct does not own it, so it is
        /// valid only as long as the native side keeps that memory.
        /// </summary>
        public unsafe byte* pData;
        [MarshalAs(UnmanagedType.I1)]
        public bool bStippled;
        public LadybugStippledFormat stippledFormat;
        public uint uiDataSizeBytes;
        public uint uiBufferIndex;
        public unsafe fixed uint ulReserved[3];
    }

}
