/*
 * Wraps the native discovery library behind static calls that forward to Proxy's imports and
 * convert each native int through helper.MapErrCode. List calls follow one sequence: get a native
 * pointer and count, copy each struct into a managed List, then hand the pointer back to the
 * matching release import. Asynchronous discovery takes delegates at start and is then steered by
 * separate stop, restart, lock, unlock and list calls. SetNetworkInformation and SetDeviceDateTime
 * reshape the caller's request into the fixed layout the native side reads. The structs below
 * mirror that layout with sequential fields, fixed-size strings and arrays, and one-byte bools.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Sony.CALLALIO.CommonDef;

namespace Sony.CALLALIO.Discovery
{
    /// <summary>
    /// Static wrapper over the native discovery library. Every method maps the native int result
    /// through MapErrCode and returns CALLALIO_ERROR, so callers see success only as
    /// CALLALIO_ERROR_NONE.
    /// </summary>
    public class ATDCV
    {
            /// <summary>
            /// ライブラリのバージョン情報を返します。
            /// </summary>
            /// <returns>
            /// 関数の処理の結果を返します。正常である場合は 0 を、エラーである場合は
            /// 0以外を返します。
            /// エラーの内容に関しては「エラーコード表」を参照してください。
            /// </returns>
            /// <param name="version">[out] バージョン情報構造体</param>
            public static Sony.CALLALIO.CommonDef.CALLALIO_ERROR GetLibraryVersion(ref LibraryVersion version)
        {
            // Assigned before the native call so the caller holds a default LibraryVersion even
            // when the call fails.
            version = new LibraryVersion();

            uint ver = 0;
            // The native side fills a single uint, not a struct.
            Sony.CALLALIO.CommonDef.CALLALIO_ERROR err = Sony.CALLALIO.CommonDef.helper.MapErrCode(Proxy.sncdGetLibraryVersion(ref ver));
            if (err != Sony.CALLALIO.CommonDef.CALLALIO_ERROR.CALLALIO_OK)
            {
                return err;
            }
            // BuildLibraryVersion turns the uint into the fields of version, and its result is
            // returned as the method's result.
            return Sony.CALLALIO.CommonDef.helper.BuildLibraryVersion(ver, ref version);
        }

        /// <summary>
        /// Copies the adapter profile array allocated by the native library into a managed list; on
        /// a native error it returns at once and profiles stays empty.
        /// </summary>
        public static CALLALIO_ERROR GetAdapterProfileList(ref List<AdapterProfile> profiles)

        {
            // Reset first so a failing call leaves the caller with an empty list, never null or an
            // earlier result.
            profiles = new List<AdapterProfile>();
            List<AdapterProfile> buf = new List<AdapterProfile>();

            IntPtr profile_list = IntPtr.Zero;
            uint profile_count = 0;
            CALLALIO_ERROR err = Sony.CALLALIO.CommonDef.helper.MapErrCode(Proxy.sncdGetAdapterProfileList(ref profile_list, ref profile_count));
            if (err != CALLALIO_ERROR.CALLALIO_OK)
            {
                return err;
            }

            IntPtr p = profile_list;
            // The buffer is read as a contiguous array: element i starts at i *
            // Marshal.SizeOf(AdapterProfile), so with a count of 3 the reads land at offsets 0,
            // size and 2*size; a count of 0 skips the loop and yields an empty list.
            for (uint i = 0; i < profile_count; ++i)
            {
                // PtrToStructure copies the fixed strings into managed strings, so the entries in
                // buf do not point into native memory.
                AdapterProfile profile = (AdapterProfile)Marshal.PtrToStructure(p, typeof(AdapterProfile));
                buf.Add(profile);
                p = IntPtr.Add(p, Marshal.SizeOf(typeof(AdapterProfile)));
            }
            profiles = buf;
            // Release comes only after every element is copied; moving it before the loop would
            // read freed memory.
            Proxy.sncdReleaseAdapterProfileList(profile_list);
            return CALLALIO_ERROR.CALLALIO_OK;
        }

        /// <summary>
        /// The native library calls this with each DeviceProfile during SyncDiscover, and the bool
        /// it returns goes back to native code.
        /// </summary>
        public delegate bool CallbackSyncDiscover(/*in*/ ref DeviceProfile profile, /*in*/ IntPtr param);

        /// <summary>
        /// Same as the four-argument overload with a timeout of 0.
        /// </summary>
        public static CALLALIO_ERROR SyncDiscover(IpAddress adapter_ip, CallbackSyncDiscover cb, IntPtr param)

        {
            return SyncDiscover(adapter_ip, cb, param, 0);
        }

        public static CALLALIO_ERROR SyncDiscover(IpAddress adapter_ip, CallbackSyncDiscover cb, IntPtr param, uint timeout)

        {
            return Sony.CALLALIO.CommonDef.helper.MapErrCode(Proxy.sncdSyncDiscover(cb, param, ref adapter_ip, timeout));
        }

        /// <summary>
        /// Shared signature of the cb_new, cb_changed and cb_lost callbacks given to
        /// AsyncDiscoverStart.
        /// </summary>
        public delegate void CallbackAsyncDiscoverDevice(/*in*/ ref DeviceProfile profile, /*in*/ IntPtr param);

        public delegate void CallbackAsyncDiscoverList(IntPtr param);

        /// <summary>
        /// Delegates are marshaled as function pointers, and the marshaler does not keep them
        /// reachable after the call returns, so the caller must hold its own references to all four
        /// for as long as native code may call them.
        /// </summary>
        public static CALLALIO_ERROR AsyncDiscoverStart(
            IpAddress adapter_ip,
            CallbackAsyncDiscoverDevice cb_new, IntPtr param_new,
            CallbackAsyncDiscoverDevice cb_changed, IntPtr param_changed,
            CallbackAsyncDiscoverDevice cb_lost, IntPtr param_lost,
            CallbackAsyncDiscoverList cb_list, IntPtr param_list)

        {
            return Sony.CALLALIO.CommonDef.helper.MapErrCode(Proxy.sncdAsyncDiscoverStart(ref adapter_ip,
                cb_new, param_new,
                cb_changed, param_changed,
                cb_lost, param_lost,
                cb_list, param_list));
        }

        public static CALLALIO_ERROR AsyncDiscoverStop()

        {
            return Sony.CALLALIO.CommonDef.helper.MapErrCode(Proxy.sncdAsyncDiscoverStop());
        }

        public static CALLALIO_ERROR AsyncDiscoverReStart()

        {
            return Sony.CALLALIO.CommonDef.helper.MapErrCode(Proxy.sncdAsyncDiscoverReStart());
        }

        /// <summary>
        /// Lock and unlock are separate native calls and nothing here pairs them; a caller that
        /// locks has to call AsyncDiscoverUnLockList itself, on error paths too.
        /// </summary>
        public static CALLALIO_ERROR AsyncDiscoverLockList()

        {
            return Sony.CALLALIO.CommonDef.helper.MapErrCode(Proxy.sncdAsyncDiscoverLockList());
        }

        public static CALLALIO_ERROR AsyncDiscoverUnLockList()

        {
            return Sony.CALLALIO.CommonDef.helper.MapErrCode(Proxy.sncdAsyncDiscoverUnLockList());
        }

        /// <summary>
        /// Same get, copy and release sequence as GetAdapterProfileList, for the async discovery
        /// list of DeviceProfile.
        /// </summary>
        public static CALLALIO_ERROR AsyncDiscoverList(ref List<DeviceProfile> profiles)

        {
            profiles = new List<DeviceProfile>();
            List<DeviceProfile> buf = new List<DeviceProfile>();
            IntPtr profile_list = IntPtr.Zero;
            uint profile_count = 0;
            CALLALIO_ERROR err = Sony.CALLALIO.CommonDef.helper.MapErrCode(Proxy.sncdAsyncDiscoverList(ref profile_list, ref profile_count));
            if (err != CALLALIO_ERROR.CALLALIO_OK)
            {
                return err;
            }

            IntPtr p = profile_list;
            for (uint i = 0; i < profile_count; ++i)
            {
                // Marshal.SizeOf covers the whole nested layout of DeviceProfile, fixed strings
                // and arrays included, so the stride matches the native element size.
                DeviceProfile profile = (DeviceProfile)Marshal.PtrToStructure(p, typeof(DeviceProfile));
                buf.Add(profile);
                p = IntPtr.Add(p, Marshal.SizeOf(typeof(DeviceProfile)));
            }
            profiles = buf;
            Proxy.sncdReleaseAsyncDiscoverList(profile_list);
            return CALLALIO_ERROR.CALLALIO_OK;
        }

        /// <summary>
        /// Both DNS arrays are checked and padded before the call; request is a copy, so the
        /// caller's struct and arrays stay unchanged.
        /// </summary>
        public static CALLALIO_ERROR SetNetworkInformation(IpAddress adapter_ip, SetNetworkInfoRequest request)

        {
            // A null dns_ skips both the check and the padding.
            if (request.request_.dns_ != null)
            {
                // More than 5 entries is rejected only when auto_dns_ is false; with 6 entries and
                // auto_dns_ false the method returns CALLALIO_ERR_PARAM without calling native
                // code, while auto_dns_ true lets the long array through.
                if (request.request_.auto_dns_ == false && 5/*IP_ADDRESS_DNS_MAX_COUNT*/ < request.request_.dns_.Length)
                {
                    return CALLALIO_ERROR.CALLALIO_ERR_PARAM;
                }
                // Padding to 5 matches the fixed length declared for dns_: with 2 entries, indices
                // 0 and 1 are copied and 2 to 4 keep a default Dns whose name_ is null.
                if (request.request_.dns_.Length < 5/*IP_ADDRESS_DNS_MAX_COUNT*/)
                {
                    Dns[] dns = new Dns[5/*IP_ADDRESS_DNS_MAX_COUNT*/];

                    for (int i = 0; i < request.request_.dns_.Length; ++i)
                    {
                        dns[i] = request.request_.dns_[i];
                    }
                    request.request_.dns_ = dns;
                }
            }

            // The IPv6 array follows the same rules, keyed on v6_auto_dns_; dns_set_count_ and
            // v6_dns_set_count_ are passed as the caller set them.
            if (request.request_.v6_dns_ != null)
            {
                if (request.request_.v6_auto_dns_ == false && 5/*IP_ADDRESS_DNS_MAX_COUNT*/ < request.request_.v6_dns_.Length)
                {
                    return CALLALIO_ERROR.CALLALIO_ERR_PARAM;
                }
                if (request.request_.v6_dns_.Length < 5/*IP_ADDRESS_DNS_MAX_COUNT*/)
                {
                    Dns[] dns = new Dns[5/*IP_ADDRESS_DNS_MAX_COUNT*/];

                    for (int i = 0; i < request.request_.v6_dns_.Length; ++i)
                    {
                        dns[i] = request.request_.v6_dns_[i];
                    }
                    request.request_.v6_dns_ = dns;
                }
            }

            return Sony.CALLALIO.CommonDef.helper.MapErrCode(Proxy.sncdSetNetworkInformation(ref adapter_ip, ref request));

        }

        public static CALLALIO_ERROR SetDeviceDateTime(IpAddress adapter_ip, SetDatetimeRequest request)

        {
            // SetDatetimeRequest holds a DateTime, so it is rebuilt as SetDatetimeRequest_Marshal
            // with seconds and an offset in hours.
            SetDatetimeRequest_Marshal setDatetimeRequest_Marshal = new SetDatetimeRequest_Marshal();
            setDatetimeRequest_Marshal.mac_addr_ = request.mac_addr_;
            setDatetimeRequest_Marshal.auth_info_ = request.auth_info_;

            // The 1970 date has Kind Unspecified, which ToLocalTime treats as UTC; subtracting
            // this local epoch from a local time_to_set_ gives seconds since the Unix epoch, e.g.
            // in UTC+9 the base is 09:00 and a time of 09:01 on that day yields 60.
            DateTime utcbase = new DateTime(1970, 1, 1).ToLocalTime();
            // Convert.ToInt64 rounds the fractional seconds to the nearest whole number instead of
            // truncating.
            setDatetimeRequest_Marshal.request_.time_to_set_ = Convert.ToInt64((request.request_.time_to_set_ - utcbase).TotalSeconds);

            TimeZone localZone = TimeZone.CurrentTimeZone; //ローカルのタイムゾーンを取得
            // The offset is taken for time_to_set_ itself, so daylight saving in effect on that
            // date applies; TotalHours can be fractional, e.g. 5.5 for UTC+5:30.
            setDatetimeRequest_Marshal.request_.timezone_ = localZone.GetUtcOffset(request.request_.time_to_set_).TotalHours;

            return Sony.CALLALIO.CommonDef.helper.MapErrCode(Proxy.sncdSetDeviceDateTime(ref adapter_ip, ref setDatetimeRequest_Marshal));

        }

        public static CALLALIO_ERROR RebootDevice(IpAddress adapter_ip, RebootDeviceRequest request)

        {
            return Sony.CALLALIO.CommonDef.helper.MapErrCode(Proxy.sncdRebootDevice(ref adapter_ip, ref request));
        }
    }

    /// <summary>
    /// One DNS entry as a fixed 256-character buffer; longer names are cut by the marshaler.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Dns
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string name_;
    }

    /// <summary>
    /// body_ is marshaled as exactly 4 uints.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Id128
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4 /*ID128_BODY_SIZE*/)]
        public uint[] body_;
    }

    /// <summary>
    /// UnmanagedType.I1 makes each bool one byte; without it the default bool marshaling takes 4
    /// bytes and shifts every later field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct V6NetworkInfo
    {
        // IPv6
        [MarshalAs(UnmanagedType.I1)]
        public bool enable_;				// 有効・無効
        public IpAddress ip_addr_;				// IPアドレス
        public UInt32 prefix_;					// プリフィクス長
        public IpAddress gateway_ip_addr_;				// Gatewayアドレス
        [MarshalAs(UnmanagedType.I1)]
        public bool dhcp_;					// DHCP のオンオフ
        // DNS
        [MarshalAs(UnmanagedType.I1)]
        public bool auto_dns_;					// DNS 自動取得有効・無効
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5 /*IP_ADDRESS_DNS_MAX_COUNT*/)]
        public Dns[] dns_;				// DNSアドレス
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DeviceConnectInfo
    {
        public IpAddress ip_addr_;
        public UInt16 port_;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DeviceGeneralInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128/*DEVICE_GENERAL_INFO_MAX*/)]
        public string name_;	// 機種名
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128/*DEVICE_GENERAL_INFO_MAX*/)]
        public string serial_;	// シリアル番号
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128/*DEVICE_GENERAL_INFO_MAX*/)]
        public string version_;	// バージョン番号
        public UInt32 channel_id_;	// チャネルID
        public UInt32 slot_id_;	// スロットID
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128/*DEVICE_GENERAL_INFO_MAX*/)]
        public string rack_name_;	// ラック名
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128/*DEVICE_GENERAL_INFO_MAX*/)]
        public string rack_serial_;	// ラックシリアル番号
    }

    /// <summary>
    /// Embeds V6NetworkInfo by value, so its whole layout sits inside this struct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DeviceNetworkInfo
    {
        public MacAddress mac_addr_;
        public IpAddress gateway_ip_addr_;
        public IpAddress subnet_mask_;
        [MarshalAs(UnmanagedType.I1)]
        public bool dhcp_;
        [MarshalAs(UnmanagedType.I1)]
        public bool auto_dns_;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5 /*IP_ADDRESS_DNS_MAX_COUNT*/)]
        public Dns[] dns_;
        [MarshalAs(UnmanagedType.I1)]
        public bool v6_available_;
        public V6NetworkInfo v6_network_info_;
    }


    [StructLayout(LayoutKind.Sequential)]
    public struct AdapterProfile
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128 /*ADAPTER_PROFILE_NAME_MAX?*/)]
        public string name_;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256 /*ADAPTER_PROFILE_DESCRIPTION_MAX?*/)]
        public string description_;
        public MacAddress mac_addr_;
        public IpAddress ip_addr_;
        public IpAddress subnet_mask_;
        public IpAddress gateway_ip_addr_;
        [MarshalAs(UnmanagedType.I1)]
        public bool dhcp_;
        public IpAddress dhcp_server_;
        public Int64 dhcp_lease_obtained_;
    }

    /// <summary>
    /// The element type returned by AsyncDiscoverList and passed by ref to the discovery callbacks.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DeviceProfile
    {
        // 接続情報
        public DeviceConnectInfo connect_info_;
        // 一般情報
        public DeviceGeneralInfo general_info_;
        // ネットワーク情報
        public DeviceNetworkInfo network_info_;
        // 検出したアダプタのIP（自身のIP）
        public IpAddress adapter_ip_addr_;
        // DMID
        public Id128 dmid_;
    }

    /// <summary>
    /// Values are single bits meant to be combined, e.g. NETWORKINFOTYPE_IP_ADDR |
    /// NETWORKINFOTYPE_DHCP is 0x21.
    /// </summary>
    [Flags]
    public enum NetworkInfoType : int
    {
        NETWORKINFOTYPE_IP_ADDR            = 0x1,
        NETWORKINFOTYPE_PORT_HTTP          = 0x2,
        NETWORKINFOTYPE_PORT_HTTPS         = 0x4,
        NETWORKINFOTYPE_GATEWAY_IP_ADDR    = 0x8,
        NETWORKINFOTYPE_SUBNET_MASK        = 0x10,
        NETWORKINFOTYPE_DHCP               = 0x20,
        NETWORKINFOTYPE_AUTO_DNS           = 0x40,
        NETWORKINFOTYPE_V6_ENABLE          = 0x80,		//IPv6 Enable/Disable
        NETWORKINFOTYPE_V6_IP_ADDR         = 0x100,		//IPv6 グローバルIPアドレス
        NETWORKINFOTYPE_V6_PREFIX          = 0x200,		//IPv6 prefix長
        NETWORKINFOTYPE_V6_GATEWAY_IP_ADDR = 0x400,		//IPv6 ゲートウェイ
        NETWORKINFOTYPE_V6_DHCP            = 0x800,		//IPv6 DHCP
        NETWORKINFOTYPE_V6_AUTO_DNS        = 0x1000,	//IPv6 DNS 自動取得
	}


    /// <summary>
    /// dns_set_count_ and v6_dns_set_count_ are separate from the array lengths, which
    /// SetNetworkInformation pads to 5 without changing these counts.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NetworkInfoRequest
    {
        public NetworkInfoType request_type_mask_;
        public IpAddress ip_addr_;
        public UInt16 port_http_;
        public UInt16 port_https_;
        public IpAddress gateway_ip_addr_;
        public IpAddress subnet_mask_;
        [MarshalAs(UnmanagedType.I1)]
        public bool dhcp_;
        [MarshalAs(UnmanagedType.I1)]
        public bool auto_dns_;
        public int dns_set_count_;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5 /*IP_ADDRESS_DNS_MAX_COUNT*/)]
        public Dns[] dns_;
        [MarshalAs(UnmanagedType.I1)]
        public bool v6_available_;
        [MarshalAs(UnmanagedType.I1)]
        public bool v6_enable_;				// IPv6 Enable/Disable
        public IpAddress v6_ip_addr_;				// IPv6 FIXアドレス
        public UInt32 v6_prefix_;				// prefix
        public IpAddress v6_gateway_ip_addr_;				// IPv6 ゲートウェイ
        [MarshalAs(UnmanagedType.I1)]
        public bool v6_dhcp_;				// IPv6 DHCP
        // DNS
        [MarshalAs(UnmanagedType.I1)]
        public bool v6_auto_dns_;				// IPv6 DNS自動取得
        public int v6_dns_set_count_;				// IPv6 DNSアドレス数
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5 /*IP_ADDRESS_DNS_MAX_COUNT*/)]
        public Dns[] v6_dns_;			// IPv6 DNSアドレス
    }


    [StructLayout(LayoutKind.Sequential)]
    public struct SetNetworkInfoRequest
    {
        public MacAddress mac_addr_;
        public AuthInfo auth_info_;
        public NetworkInfoRequest request_;
    }

    /// <summary>
    /// Both strings are fixed 128-character buffers inside the native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct AuthInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128 /*AUTH_INFO_USER_NAME_MAX*/)]
        public string user_name_;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128 /*AUTH_INFO_PASSWORD_MAX*/)]
        public string password_;
    }

    /// <summary>
    /// Has no StructLayout and holds a DateTime, so it never reaches native code directly;
    /// SetDeviceDateTime converts it.
    /// </summary>
    public struct DatetimeRequest
    {
        public DateTime time_to_set_;
    }
    /// <summary>
    /// time_to_set_ is seconds since the Unix epoch and timezone_ the UTC offset in hours, both
    /// filled by SetDeviceDateTime.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct DatetimeRequest_Marshal
    {
        public Int64 time_to_set_;
        public double timezone_;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SetDatetimeRequest
    {
        public MacAddress mac_addr_;
        public AuthInfo auth_info_;
        public DatetimeRequest request_;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct SetDatetimeRequest_Marshal
    {
        public MacAddress mac_addr_;
        public AuthInfo auth_info_;
        public DatetimeRequest_Marshal request_;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct RebootDeviceRequest
    {
        public MacAddress mac_addr_;
        public AuthInfo auth_info_;
    }

}
