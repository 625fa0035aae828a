/*
 * Links a camera and a lens by name and computes the angular field of view from the lens focal
 * length and the camera sensor size. The name fields are stored as XML attributes, while the
 * CameraInfo and LensInfo objects are excluded from XML and must be attached separately; until the
 * whole chain is set, both field-of-view methods return -1.
 */
using System;
using System.Xml.Serialization;

namespace Core.Models.Types
{
    [Serializable]
    public class CameraLensInfo
    {
        #region parameters

        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public string CameraInfoName { get; set; }
        [XmlAttribute]
        public string LensInfoName { get; set; }
        [XmlIgnore] 
        public CameraInfo CameraInfo { get; set; }
        [XmlIgnore] 
        public LensInfo LensInfo { get; set; }

        #endregion

        #region equals

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var item = obj as CameraLensInfo;
            if (item == null)
            {
                return false;
            }

            // Besides matching names, the argument's LensInfo and CameraInfo must both be set and
            // equal to this item's; if the argument lacks either link the result is false, so such
            // an item is not even equal to itself.
            return item.Name == this.Name &&
                    item.CameraInfoName == this.CameraInfoName &&
                        item.LensInfoName == this.LensInfoName &&
                            item.LensInfo != null &&
                                item.LensInfo.Equals(this.LensInfo) &&
                                    item.CameraInfo != null &&
                                        item.CameraInfo.Equals(this.CameraInfo);
        }

        public override int GetHashCode()
        {
            // Hash built from the name fields that Equals compares, so equal items hash alike.
            unchecked
            {
                int hash = 17;
                hash = hash * 23 + (this.Name != null ? this.Name.GetHashCode() : 0);
                hash = hash * 23 + (this.CameraInfoName != null ? this.CameraInfoName.GetHashCode() : 0);
                hash = hash * 23 + (this.LensInfoName != null ? this.LensInfoName.GetHashCode() : 0);
                return hash;
            }
        }

        #endregion

        #region computation

        /// <summary>
        /// Uses fov = 2·atan(w / 2f) converted from radians to degrees, with sensor width and focal
        /// length in the same unit. Example: width 36 and focal length 50 give atan(0.36) ≈ 0.3456
        /// rad, doubled 0.691 rad, about 39.6 degrees.
        /// </summary>
        public double GetHorizontalFov()
        {
            if (this.CanComputeFov())
            {
                // parameters 
                double focalLength = this.LensInfo.FocalLength;
                double imageWidth = this.CameraInfo.SensorInfo.SensorSizeInfo.Width;

                // cg to horizontal fov 
                return 180 / Math.PI * 2 * Math.Atan(imageWidth / (2 * focalLength));
            }

            return -1;
        }

        /// <summary>
        /// Same formula as GetHorizontalFov with the sensor height; -1 signals a missing link
        /// rather than an angle.
        /// </summary>
        public double GetVerticalFov()
        {
            if (this.CanComputeFov())
            {
                // parameters 
                double focalLength = this.LensInfo.FocalLength;
                double imageHeight = this.CameraInfo.SensorInfo.SensorSizeInfo.Height;

                // cg to vertical fov 
                return 180 / Math.PI * 2 * Math.Atan(imageHeight / (2 * focalLength));
            }

            return -1;
        }

        /// <summary>
        /// True only when LensInfo, CameraInfo, SensorInfo and SensorSizeInfo are all set, so the
        /// computations cannot reach a null link.
        /// </summary>
        private bool CanComputeFov()
        {
            return  this.LensInfo != null &&
                        this.CameraInfo != null &&
                            this.CameraInfo.SensorInfo != null &&
                                this.CameraInfo.SensorInfo.SensorSizeInfo != null;
        }

        #endregion
    }
}
