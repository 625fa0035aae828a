/*
 * Declares the P/Invoke imports from sncatdcv.dll that ATDCV forwards to, all StdCall and
 * returning an int except the two release functions. Each list getter returns a native pointer and
 * count, and ATDCV hands that pointer to the matching release import after copying the elements.
 * Callback parameters use ATDCV's delegate types, which the marshaler turns into function pointers
 * for the native side.
 */
using System;
using System.Runtime.InteropServices;

using Sony.CALLALIO.CommonDef;

namespace Sony.CALLALIO.Discovery
{
    /// <summary>
    /// Declared without an access modifier, so it is internal and outside code reaches these
    /// imports only through ATDCV.
    /// </summary>
    class Proxy
    {
        /// <summary>
        /// Every import resolves this DLL by name at first call. A missing DLL surfaces as
        /// DllNotFoundException, not as a CALLALIO_ERROR.
        /// </summary>
        const string DLL_NAME = "sncatdcv.dll";

        //Library Ver取得
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.StdCall)]

        public static extern int sncdGetLibraryVersion(ref uint version);

        //Adapter Profile取得(サーバ独自構造体)
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.StdCall)]

        public static extern int sncdGetAdapterProfileList(ref IntPtr profiles, ref uint count);

        /// <summary>
        /// Receives the pointer produced by sncdGetAdapterProfileList once ATDCV has copied every
        /// element out of it.
        /// </summary>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.StdCall)]

        public static extern void sncdReleaseAdapterProfileList(IntPtr profiles);

        //Discv(Sync App/Cam discv)
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.StdCall)]

        public static extern int sncdSyncDiscover(ATDCV.CallbackSyncDiscover cb, IntPtr param, ref IpAddress ip, uint timeout);

        //Discv(Async App/Cam discv)
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.StdCall)]

        public static extern int sncdAsyncDiscoverStart(ref IpAddress ip, ATDCV.CallbackAsyncDiscoverDevice cb_new, IntPtr param_new,
                                                                          ATDCV.CallbackAsyncDiscoverDevice cb_changed, IntPtr param_changed,
                                                                          ATDCV.CallbackAsyncDiscoverDevice cb_lost, IntPtr param_lost,
                                                                          ATDCV.CallbackAsyncDiscoverList cb_list, IntPtr param_list);
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.StdCall)]

        public static extern int sncdAsyncDiscoverStop();

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.StdCall)]

        public static extern int sncdAsyncDiscoverReStart();

        /// <summary>
        /// Lock and unlock take no arguments, so any state they act on lives inside the native
        /// library.
        /// </summary>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.StdCall)]

        public static extern int sncdAsyncDiscoverLockList();

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.StdCall)]

        public static extern int sncdAsyncDiscoverUnLockList();

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.StdCall)]

        public static extern int sncdAsyncDiscoverList(ref IntPtr profiles, ref uint count);

        /// <summary>
        /// Pairs with sncdAsyncDiscoverList in the same way the adapter list pairs with its release
        /// call.
        /// </summary>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.StdCall)]

        public static extern void sncdReleaseAsyncDiscoverList(IntPtr profiles);

        //Set Network Info(CGI/XML)
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.StdCall)]

        public static extern int sncdSetNetworkInformation(ref IpAddress ip, ref SetNetworkInfoRequest request);

        //Set Device DateTime(Raw)
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.StdCall)]

        public static extern int sncdSetDeviceDateTime(ref IpAddress ip, ref SetDatetimeRequest_Marshal request);
   
        //Reboot Device(Raw)
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.StdCall)]

        public static extern int sncdRebootDevice(ref IpAddress ip, ref RebootDeviceRequest request);
     }
}
