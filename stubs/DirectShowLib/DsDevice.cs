// Stand-in for DirectShowLib (DirectShow COM interop): device enumeration finds no capture devices.
using System;

namespace DirectShowLib
{
    /// <summary>
    /// A DirectShow device (filter) found by enumeration.
    /// </summary>
    public class DsDevice
    {
        /// <summary>
        /// Friendly name of the device.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// No DirectShow here: always an empty array.
        /// </summary>
        public static DsDevice[] GetDevicesOfCat(Guid filterCategory)
        {
            return new DsDevice[0];
        }
    }

    /// <summary>
    /// Device category identifiers.
    /// </summary>
    public static class FilterCategory
    {
        /// <summary>
        /// CLSID_VideoInputDeviceCategory: video capture sources.
        /// </summary>
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");
    }
}
