/*
 * Collects chessboard views, calibrates the camera from them and undistorts images with the
 * result. Views arrive through the Input overloads. Each one is wrapped in a CalibrateChessBoard
 * that uses this object's row and column counts, and it is kept only if its corners were found.
 * Calibrate solves for intrinsic and per-view extrinsic parameters and builds the undistortion
 * maps. Rectify and Process depend on those maps, so Calibrate must run first.
 */
namespace Telviren.Vision.CameraCalibration
{
	#region Using Directives

    using System;
    using System.Linq;
    using System.IO;
    using System.Collections.Generic;
	using System.Runtime.CompilerServices;
	using Emgu.CV;
	using System.Drawing;
	using Emgu.CV.Structure;
    using Emgu.CV.CvEnum;
    using Emgu.Util;

	#endregion


    // ********************************************************************
    #region Class CalibrateChessBoards

    public class CalibrateChessBoards
    { // ChessBoards class

        public List<CalibrateChessBoard> _chessBoards;
        public int ChessBoardRows { get; set; }
        public int ChessBoardCols { get; set; }


        IntrinsicCameraParameters _intrinsicParam;
        ExtrinsicCameraParameters[] _extrinsicParams;
        /// <summary>
        /// Source coordinates for each output pixel, filled by Calibrate and read by Rectify.
        /// </summary>
        Emgu.CV.Matrix<float> _mapx;
        Emgu.CV.Matrix<float> _mapy;


        public CalibrateChessBoards()
        {
            _chessBoards = new List<CalibrateChessBoard>();
        }



        //---------------------------------------------------------------
        #region Public Methods

        public List<CalibrateChessBoard> Samples() { return _chessBoards; }
        public IntrinsicCameraParameters Intrinsic() { return _intrinsicParam; }

        public void RemoveLast()
        {
            // Throws ArgumentOutOfRangeException when no sample is held.
            _chessBoards.RemoveAt(_chessBoards.Count - 1);
        }
        
        public void Rectify(IntPtr src, IntPtr dst)
        {
            // Uses nearest-neighbour lookup. Output pixels whose source falls outside the image
            // are filled with 0.
            CvInvoke.cvRemap(src, dst, _mapx.Ptr, _mapy.Ptr, (int)Emgu.CV.CvEnum.INTER.CV_INTER_NN
                + (int)Emgu.CV.CvEnum.WARP.CV_WARP_FILL_OUTLIERS, new MCvScalar(0));
        }
        
        public bool Calibrate()
        { 
            if (_chessBoards.Count <= 0) { return false; }
            
			_extrinsicParams = new ExtrinsicCameraParameters[_chessBoards.Count];
            for (int i = 0; i != _chessBoards.Count; i++)
				_extrinsicParams[i] = new ExtrinsicCameraParameters();
    		_intrinsicParam = new IntrinsicCameraParameters();
            MCvPoint3D32f[][] objectPoints = (from CCB in _chessBoards select CCB.ObjectPoints()).ToArray();
            PointF[][] cameraCorners = (from CCB in _chessBoards select CCB.CameraCorners()).ToArray();
		    // Image size comes from the first sample only, so every view is assumed to share it.
		    int sizeWidth = _chessBoards.FirstOrDefault().ImageWidth();
		    int sizeHeight = _chessBoards.FirstOrDefault().ImageHeight();

		    // The extrinsic array prepared above is replaced by the one this call returns, with
		    // one entry per view.
		    CameraCalibration.CalibrateCamera(objectPoints,
                cameraCorners,
				new System.Drawing.Size(sizeWidth, sizeHeight),
				_intrinsicParam,
                Emgu.CV.CvEnum.CALIB_TYPE.DEFAULT,
				new MCvTermCriteria(),
				out _extrinsicParams);
            _mapx = new Emgu.CV.Matrix<float>(new System.Drawing.Size(sizeWidth, sizeHeight));
            _mapy = new Emgu.CV.Matrix<float>(new System.Drawing.Size(sizeWidth, sizeHeight));
			// Builds the maps Rectify uses to undistort images of this same size.
			_intrinsicParam.InitUndistortMap(sizeWidth, sizeHeight, out _mapx, out _mapy);
            
			return true;
		}

		public bool Input(DirectoryInfo info)
        { 
			if (!info.Exists) { return false; }
            FileInfo[] files = info.GetFiles();
            // Each file is tried as a board image. Files where detection fails are dropped
            // silently, and the method still returns true even if none were kept.
            foreach (FileInfo file in files)
            {
                CalibrateChessBoard CCB = new CalibrateChessBoard();
                CCB.ChessBoardCols = ChessBoardCols;
                CCB.ChessBoardRows = ChessBoardRows;
                CCB.Input(file.FullName);
                bool error = CCB.Compute();
                if(error) _chessBoards.Add(CCB);
            }
			return true;
		}

        public bool Input(Image<Gray, Byte> img)
        {
            CalibrateChessBoard CCB = new CalibrateChessBoard();
            CCB.ChessBoardCols = ChessBoardCols;
            CCB.ChessBoardRows = ChessBoardRows;
            CCB.Input(img);
            // True means the board was found and kept, and that value is also what the method
            // returns.
            bool error = CCB.Compute();
            if (error) _chessBoards.Add(CCB);
            return error;
        }
		
		public void Process(DirectoryInfo src, DirectoryInfo dst)
        {
			// An existing destination is renamed with the current millisecond (0 to 999) appended,
			// so earlier results are kept.
			if (dst.Exists) { new DirectoryInfo(dst.FullName).MoveTo(dst.FullName + DateTime.Now.Millisecond); }
			dst.Create();
            FileInfo[] files = src.GetFiles();
			foreach (FileInfo file in files)
            {
				using (Image<Gray, Byte> input = new Image<Gray, Byte>(file.FullName))
                using (Image<Gray, Byte> output = input.Clone())
                {
                    Rectify(input.Ptr, output.Ptr);
                    // The verbatim string puts two backslashes into the path.
                    output.Save(dst.FullName + @"\\" + file.Name);
                }
            }
        }

        public CalibrateChessBoard Last()
        {
            // Throws InvalidOperationException when the list is empty.
            return _chessBoards.Last();
        }



        #endregion

    };
    #endregion

}
