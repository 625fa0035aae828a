using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Sony.CALLALIO.CommonDef
{
    /// <summary>
    /// CALLALIO バージョン格納構造体
    /// </summary>
    public struct LibraryVersion
    {
        public Byte[] raw_;

        /// <summary>
        /// バージョン表示文字列生成メソッド
        /// </summary>
        /// <returns>【示例】トライアルバージョンの場合 "0.9.2.0" </returns>
        public override string ToString()
        {
            // raw_ must be exactly 4 bytes; any other length yields an empty string, while a null
            // raw_ (a default struct) throws NullReferenceException here.
            if (4 != raw_.Length)
            {
                return "";
            }

            return raw_[0] + "." + raw_[1] + "." + raw_[2] + "." + raw_[3];
        }
    }

    /// <summary>
    /// MAC アドレス格納構造体
    /// </summary>
    public struct MacAddress
    {
        /// <summary>
        /// ByValArray with SizeConst 6 makes the marshaller pass the array inline as six bytes, so
        /// raw_ must hold exactly six bytes before the struct is passed to native code.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public Byte[] raw_;

        /// <summary>
        /// Call init before Parse or ToString, because a default MacAddress has a null raw_ and
        /// cannot be marshalled or measured.
        /// </summary>
        public void init()
        {
            raw_ = new Byte[6];
        }

        /// <summary>
        /// 引数で渡された文字列をパースし MAC アドレスの解析を行います
        /// </summary>
        /// <param name="def">文字列 MAC アドレス定義文字列</param>
        /// <returns>解析の成否 成功 : true　失敗 : false</returns>
        public bool Parse(String def)
        {
            // The native call fills this struct in place through the ref, so the struct changes
            // only through that call.
            CALLALIO_ERROR err = helper.MapErrCode(Proxy.snccString2MacAddress(def, ref this));

            return (CALLALIO_ERROR.CALLALIO_OK == err);
        }

        /// <summary>
        /// MAC アドレス表現文字列生成メソッド
        /// </summary>
        /// <returns>【示例】"00-11-22-AA-BB-CC" </returns>
        public override string ToString()
        {
            return ToString('-');
        }

        /// <summary>
        /// MAC アドレス表現文字列生成メソッド
        /// </summary>
        /// <param name="splitter">char MAC アドレスの区切り文字（ : または - を指定可能）</param>
        /// <returns>【示例】"00:11:22:AA:BB:CC" </returns>
        public string ToString(char splitter)
        {
            if (6 != raw_.Length)
            {
                return "";
            }

            // The native side writes an ASCII string with a trailing NUL into this 64-byte buffer
            // and reports the written length, NUL included, in outLen.
            Byte[] def = new Byte[64];
            UInt32 outLen = 0;

            CALLALIO_ERROR err = helper.MapErrCode(Proxy.snccMacAddress2String(ref this, splitter, def, (UInt32)def.Length, ref outLen));

            if (CALLALIO_ERROR.CALLALIO_OK != err)
            {
                return "";
            }

            // outLen counts the terminating NUL, which GetStringFromBuffer drops.
            return helper.GetStringFromBuffer(def, (int)outLen);
        }
    }

    /// <summary>
    /// IP アドレス格納構造体
    /// </summary>
    public struct IpAddress
    {
        /// <summary>
        /// IPVERSION IP アドレスのバージョン
        /// </summary>
        public IPVERSION version_;	/* IPバージョン */

        /// <summary>
        /// Byte[] バイナリアドレス表現配列 （IPv4アドレスの場合、先頭 4byte が有効領域）
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public Byte[] raw_;

        /// <summary>
        /// Call init before use; the marshaller needs a 16-byte array, large enough for IPv6, and
        /// IPv4 uses only the first four bytes.
        /// </summary>
        public void init()
        {
            raw_ = new Byte[16];
        }

        /// <summary>
        /// 引数で渡された文字列をパースし IP アドレスの解析を行います
        /// </summary>
        /// <param name="def">文字列 IP アドレス定義文字列</param>
        /// <returns>解析の成否 成功 : true　失敗 : false</returns>
        public bool Parse(String def)
        {
            CALLALIO_ERROR err = helper.MapErrCode(Proxy.snccString2IpAddress(def, ref this));

            return (CALLALIO_ERROR.CALLALIO_OK == err);
        }

        /// <summary>
        /// IP アドレス表現文字列生成メソッド
        /// </summary>
        /// <returns>【示例】"192.168.1.100" </returns>
        public override string ToString()
        {
            // raw_ must be the 16-byte array created by init, or the result is empty.
            if (16 != raw_.Length)
            {
                return "";
            }

            Byte[] def = new Byte[64];
            UInt32 outLen = 0;

            CALLALIO_ERROR err = helper.MapErrCode(Proxy.snccIpAddress2String(ref this, def, (UInt32)def.Length, ref outLen));

            if (CALLALIO_ERROR.CALLALIO_OK != err)
            {
                return "";
            }

            return helper.GetStringFromBuffer(def, (int)outLen);
        }

    }

    /// <summary>
    /// 文字列をbyte列で置き換えた時の終端が ASCII の \0 になるため、出力を int で受けていますが
    /// 実際は byte[] の長さを \0 の手前で切り出しています
    /// </summary>
    public class helper
    {
        static private System.Text.ASCIIEncoding enc_ = new System.Text.ASCIIEncoding();

        /// <summary>
        /// Map status code to CALLALIO error code
        /// </summary>
        /// <param name="code">status code</param>
        /// <returns>control result</returns>
        public static CALLALIO_ERROR MapErrCode(Int32 code)
        {
            // Enum.ToObject does not validate, so a code absent from CALLALIO_ERROR still converts and
            // simply fails the comparison with CALLALIO_OK.
            return (CALLALIO_ERROR)Enum.ToObject(typeof(CALLALIO_ERROR), code);
        }

        /// <summary>
        /// 数値表現のバージョンを LibraryVersion に変換します
        /// </summary>
        /// <param name="raw">数値表現のバージョン</param>
        /// <param name="version">変換結果</param>
        /// <returns>常に CALLALIO_OK</returns>
        public static CALLALIO_ERROR BuildLibraryVersion(UInt32 raw, ref LibraryVersion version)
        {
            // GetBytes follows machine byte order, so the reorder below gives
            // most-significant-byte-first order on every platform; 0x00090200 becomes {0,9,2,0}.
            byte[] data = BitConverter.GetBytes(raw);

            if (BitConverter.IsLittleEndian)
            {
                byte[] invert = new byte[4];

                invert[0] = data[3];
                invert[1] = data[2];
                invert[2] = data[1];
                invert[3] = data[0];

                data = invert;
            }

            version.raw_ = data;

            return CALLALIO_ERROR.CALLALIO_OK;
        }

        /// <summary>
        /// ASCII エンコード形式の byte列を string でのハンドリングに置き換えます
        /// </summary>
        /// <param name="buf">変換元 byte列</param>
        /// <param name="len">変換対象文字列長</param>
        /// <returns>変換結果文字列</returns>
        public static string GetStringFromBuffer(Byte[] buf, int len)
        {
            // len includes the terminating NUL, so one byte is dropped; len must be at least 1, or
            // GetString throws.
            return enc_.GetString(buf, 0, len - 1);
        }
    }

    /// <summary>
    /// ライブラリ提供の関数セットを登録しているクラスです
    /// 各言語実装バインディングのインフラになります
    /// </summary>
    class Proxy
    {
        [DllImport("snccore.dll")]
        public static extern Int32 snccMacAddress2String(ref MacAddress addr, Char split, Byte[] pBuf, UInt32 bufLen, ref UInt32 outLen);

        [DllImport("snccore.dll")]
        public static extern Int32 snccIpAddress2String(ref IpAddress addr, Byte[] pBuf, UInt32 bufLen, ref UInt32 outLen);

        [DllImport("snccore.dll")]
        public static extern Int32 snccString2MacAddress(String raw, ref MacAddress addr);

        [DllImport("snccore.dll")]
        public static extern Int32 snccString2IpAddress(String raw, ref IpAddress addr);
    }

}
