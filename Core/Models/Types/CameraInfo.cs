/*
 * Describes a camera by name and sensor name, with value equality over those names and the linked
 * SensorInfo, which is kept out of XML and attached separately.
 */
using System;
using System.Xml.Serialization;

namespace Core.Models.Types
{
    public class CameraInfo
    {
        #region parameters

        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public string SensorInfoName { get; set; }          
        [XmlIgnore] 
        public SensorInfo SensorInfo { get; set; }

        #endregion

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var info = obj as CameraInfo;
            if (info == null)
            {
                return false;              
            }

            // SensorInfo is excluded from XML and may be unset, so it is compared null-safely.
            return info.Name == this.Name &&
                    info.SensorInfoName == this.SensorInfoName &&
                        object.Equals(info.SensorInfo, this.SensorInfo);
        }

        /// <summary>
        /// Adds the hash codes of all three members, so each must be non-null for this to return.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Name.GetHashCode() +
                    this.SensorInfoName.GetHashCode() +
                        this.SensorInfo.GetHashCode();
        }
    }
}
