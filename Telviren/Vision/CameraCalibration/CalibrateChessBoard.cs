/*
 * Finds the inner corners of one chessboard view in a grayscale image and pairs them with flat
 * board coordinates for calibration. The caller sets the row and column counts, supplies an image
 * through an Input overload, and then calls Compute. After that, CameraCorners and ObjectPoints
 * return arrays of equal length. Failures are caught and stored for Error rather than thrown.
 */
namespace Telviren.Vision.CameraCalibration
{

	#region Using Directives

    using System;
    using System.IO;
	using Emgu.CV;
	using System.Drawing;
	using Emgu.CV.Structure;
	using Emgu.CV.CvEnum;
    using Emgu.Util;

	#endregion


    // ********************************************************************
    public class CalibrateChessBoard : IDisposable
    { // ChessBoard class
		
		public static readonly string CHESSBOARD_BACKUP_DIR = "CALIB_CHESSBOARD_BACKUP";

        public int ChessBoardRows { get; set; }
        public int ChessBoardCols { get; set; }

        PointF[] _corners;
        Image<Gray, Byte> _grayInput;
        MCvPoint3D32f[] _points;
        Exception _error;
        /// <summary>
        /// Set only when this instance loaded the image from a file itself, so Dispose releases
        /// only a reference it created.
        /// </summary>
        bool _disposeGrayResource = false;

        public void Dispose() {
			if (_disposeGrayResource == true && _grayInput != null) {
          		_grayInput = null;
        	}
        }

        public void Input(string url)
        {
            // A missing path leaves the current image unchanged.
            if (File.Exists(url))
            {
                _grayInput = new Image<Gray, byte>(url);
				_disposeGrayResource = true;
			}
        }

		public void Input(Image<Gray, Byte> grayInput)
        {
			_grayInput = grayInput;
        }
		

        //--------------------------------------------------------------------
        #region Public Methods

        // Output
        public PointF[] CameraCorners() { return _corners; }
        public System.Drawing.Size PatternSize() {
            return new System.Drawing.Size(ChessBoardCols, ChessBoardRows); 
        }
        public MCvPoint3D32f[] ObjectPoints() { return _points; }
        public Exception Error() { 
			// Returns a generic exception when no failure was recorded, so callers never receive
			// null.
			return (_error == null) ? new Exception("Undefined Error") : _error; 
		}
        public int ImageWidth() { return _grayInput.Width; }
        public int ImageHeight() { return _grayInput.Height; }

        //-------------------------------------------------------------------
        public bool Compute()
        {
			if(!FindChessboardCorners()) { return false; }
            return true;
        }

        //-------------------------------------------------------------------
        public bool FindChessboardCorners()
        {
            var total = ChessBoardRows * ChessBoardCols;
            try
            {
                System.Drawing.Size patternSize = new System.Drawing.Size(ChessBoardCols, ChessBoardRows); //the number of inner corners in the chessboard (width, height)
                _corners = new PointF[0];
				// Adaptive thresholding together with quad filtering makes detection more tolerant
				// of uneven lighting.
				_corners = CameraCalibration.FindChessboardCorners(_grayInput, patternSize, CALIB_CB_TYPE.ADAPTIVE_THRESH | CALIB_CB_TYPE.FILTER_QUADS);
				// Refines the corners in place to sub-pixel accuracy. A half-window of 10 gives a
				// 21x21 search area, and (-1,-1) means no dead zone. The search stops after 300
				// iterations or once a corner moves less than 0.01.
				_grayInput.FindCornerSubPix(new PointF[][] { _corners },
					new System.Drawing.Size(10, 10),
					new System.Drawing.Size(-1, -1),
					new MCvTermCriteria(300, 0.01));
                // A partial detection is sent to the catch below, so _error records it and the
                // method returns false.
                if (_corners.Length != total) { throw new Exception("Invalid number of corners"); }
                _points = new MCvPoint3D32f[total];
                for (int i = 0; i != total; i++)
                {
                    // Points lie on the z=0 plane in board-square units. With 9 columns, i=10
                    // gives x=1 and y=1, so x holds the row index and y the column index.
                    _points[i].x = i / ChessBoardCols;
                    _points[i].y = i % ChessBoardCols;
                    _points[i].z = 0.0F;
                }
            }
            catch (Exception Exc)
            {
                _error = Exc;
				return false;
            }
			return true;
        }


        #endregion
    
    };
    
}
