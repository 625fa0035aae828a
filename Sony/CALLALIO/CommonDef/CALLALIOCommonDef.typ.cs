/*
 * Defines the status codes, codec identifiers and IP version values used by the CALLALIO bindings.
 * Native calls return an Int32 that helper.MapErrCode casts to CALLALIO_ERROR, and callers such as
 * MacAddress.Parse and IpAddress.ToString treat only CALLALIO_OK as success. IPVERSION is stored
 * in IpAddress.version_ beside its raw_ byte array, and CODECINFO pairs one video codec value with
 * one audio codec value.
 */
namespace Sony.CALLALIO.CommonDef
{
    /// <summary>
    /// Members carry explicit values because native status integers are cast directly onto this
    /// enum, so renumbering a member would change which native code it matches.
    /// </summary>
    public enum CALLALIO_ERROR
    {
        /// <summary>
        /// Zero is the only success value. Any other integer, listed here or not, makes Parse
        /// return false and the address ToString methods return an empty string.
        /// </summary>
        CALLALIO_OK = 0,
        /// <summary>
        /// Error values run contiguously from 400 to 455, one value per member.
        /// </summary>
        CALLALIO_ERR_PARAM = 400,                       /* 入力値異常 */
        CALLALIO_ERR_ALLOC = 401,                       /* 内部確保エラー */
        CALLALIO_ERR_VERSION = 402,                     /* バージョンエラー */
        CALLALIO_ERR_SOCKET = 403,                      /* Socket エラー */
        CALLALIO_ERR_NOT_INIT = 404,                    /* 初期化されていない */
        CALLALIO_ERR_STATUS = 405,                      /* 状態異常 */
        CALLALIO_ERR_DECODE = 406,                      /* データ部デコードエラー */
        CALLALIO_ERR_INTERNAL = 407,                    /* 内部エラー */
        CALLALIO_ERR_EOF = 408,                         /* EOF */
        CALLALIO_ERR_TIMEOUT = 409,                     /* タイムアウトエラー */
        /// <summary>
        /// The address string conversions give the native side a 64-byte buffer. On this code, as
        /// on any other non-OK code, they return an empty string rather than a partial one.
        /// </summary>
        CALLALIO_ERR_LACK_OF_BUFSIZE = 410,             /* 指定バッファが不足する */
        CALLALIO_ERR_NOT_ENOUGH_DATA = 411,             /* データ不足 */
        CALLALIO_ERR_BAD_STREAM_TYPE = 412,             /* ストリームタイプ異常 */
        CALLALIO_ERR_BAD_CODEC_TYPE = 413,              /* コーデックタイプ異常 */
        CALLALIO_ERR_BAD_VIDEO_CODEC_TYPE = 414,        /* ビデオコーデックタイプ異常 */
        CALLALIO_ERR_BAD_AUDIO_CODEC_TYPE = 415,        /* オーディオコーデックタイプ異常 */
        CALLALIO_ERR_VIDEO_CODEC_TYPE_MISMATCH = 416,   /* ビデオコーデックタイプ不一致 */
        CALLALIO_ERR_AUDIO_CODEC_TYPE_MISMATCH = 417,   /* オーディオコーデックタイプ不一致 */
        CALLALIO_ERR_RECEPTION_FAILURE = 418,           /* 受信失敗 */
        CALLALIO_ERR_HTTP_STATUS_CODE = 419,            /* HTTPステータス異常 */
        CALLALIO_ERR_UNEXPECTED_RESPONSE = 420,         /* 予想外のレスポンス */
        CALLALIO_ERR_CANNOT_OPEN_VIDEO_STREAM = 421,    /* ビデオ通信オープン失敗 */
        CALLALIO_ERR_CANNOT_OPEN_AUDIO_STREAM = 422,    /* オーディオ通信オープン失敗 */
        CALLALIO_ERR_NOT_LOADED = 423,                  /* データ未ロード */
        CALLALIO_ERR_HTTP_BAD_REQUEST = 424,            /* HTTP Bad Request */
        CALLALIO_ERR_HTTP_UNAUTHORIZED = 425,           /* HTTP Unauthorized */
        CALLALIO_ERR_HTTP_SERVICE_UNAVAILABLE = 426,    /* HTTP Service Unavailable */
        CALLALIO_ERR_FTP_CONNECTION = 427,		       /* FTPサーバーの接続に失敗 */
        CALLALIO_ERR_CANNOT_CONNECT = 428,              /* 接続失敗 */
        CALLALIO_ERR_DEVICE = 429,				       /* カメラ機器のエラー */
        CALLALIO_ERR_ABOVE_STRM_LIMIT = 430,		       /* ストリーム数が上限を超えた */
        CALLALIO_ERR_ABOVE_CAMERA_LIMIT = 431,	       /* カメラ台数が上限を超えた */
        CALLALIO_ERR_INVALID_HANDLE = 432,		       /* HSNCによる操作に失敗 */
        CALLALIO_ERR_FILE = 433,				           /* ファイルのエラー */
        CALLALIO_ERR_VERSION_UP = 434,			       /* バージョンアップ失敗 */
        CALLALIO_ERR_FTP_FUNC = 435,			           /* ネットワークアップロード開始失敗 */
        CALLALIO_ERR_FTP_USER = 436,			           /* ネットワークアップロード中止 */
        CALLALIO_ERR_FTP_MEMORY_SIZE = 437,		       /* ネットワークアップロードバッファオーバー */
        CALLALIO_ERR_IMG_MEM_FUNC = 438,		           /* 画像メモリ機能実行失敗 */
        CALLALIO_ERR_LEVEL4_USER =  439,		           /* ユーザ権限レベルの下限未満のユーザ名とパスワード */
        CALLALIO_ERR_LOST_CAMERA = 440,                 /* 接続したカメラが接続要求のカメラとは異なる */
        CALLALIO_ERR_PROCESSING_YET = 441,              /* アップデート処理が実行中 */
        CALLALIO_ERR_VERSION_UP_MISMATCH = 442,         /* 動作環境に合わないファイル */
        CALLALIO_ERR_NOEFFECT = 443,                    /* コマンド実行を行ったが、機器側でエフェクトを起こさない */
        CALLALIO_ERR_DEVICE_NOT_SUPPORTED = 444,        /* 対象カメラが非対応 */
        CALLALIO_ERR_UNKNOWN_VALUE = 445,               /* カメラから応答がない */
        CALLALIO_ERR_INVALID_ADAPTER = 446,             /* 使用できない NW アダプタを指定した */
        CALLALIO_ERR_SETTING_FAILURE = 447,             /* 画質調整設定の応答異常 */
        CALLALIO_ERR_BUSY = 448,                        /* 使用不可能 */
        CALLALIO_ERR_OPERATION_NOT_SUPPORTED = 449,     /* 提供が無いメソッドを実行 */
        CALLALIO_ERR_UNSUPPORTED_TYPE = 450,            /* 用途外の表示タイプによる操作 */
        CALLALIO_ERR_ID_OUT_OF_RANGE = 451,             /* 認証 ID の登録数が範囲外 */
        CALLALIO_ERR_SSL_HANDSHAKE = 452,               /* SSL ハンドシェイク失敗 */
        CALLALIO_ERR_SSL_LOAD_CERT = 453,               /* SSL 証明書ロード失敗 */
        CALLALIO_ERR_SVU_FILE_VERSION = 454,            /* ライブラリ外でファイルチェック失敗 */
        CALLALIO_ERR_HTTP_REDIRECT = 455                /* リダイレクト先設定 */
    }

    /// <summary>
    /// Values are implicit: 0 means unknown, JPEG is 1, MPEG4 is 2 and H264 is 3.
    /// </summary>
    public enum VIDEOCODEC
    {
        VIDEO_CODEC_UNKNOWN = 0,
        VIDEO_CODEC_JPEG,
        VIDEO_CODEC_MPEG4,
        VIDEO_CODEC_H264
    }

    /// <summary>
    /// Values follow declaration order, so G711_64K is 1 and G726_16K is 5. Inserting a member
    /// would shift every later value.
    /// </summary>
    public enum AUDIOCODEC
    {
        AUDIO_CODEC_UNKNOWN = 0,
        AUDIO_CODEC_G711_64K,
        AUDIO_CODEC_G726_40K,
        AUDIO_CODEC_G726_32K,
        AUDIO_CODEC_G726_24K,
        AUDIO_CODEC_G726_16K
    }

    /// <summary>
    /// A default instance reads as unknown for both codecs, since each enum's unknown member is 0.
    /// </summary>
    public struct CODECINFO
    {
        public VIDEOCODEC VideoCodec;
        public AUDIOCODEC AudioCodec;
    }

    /// <summary>
    /// IPアドレスバージョン定義列挙型
    /// </summary>
    public enum IPVERSION
    {
        /// <summary>
        /// Because this member is zero, a default IpAddress reads as an unknown version.
        /// </summary>
        IPVERSION_UNKNOWN = 0, /* 不明 */
        IPVERSION_V4 = 1,	   /* IPv4 */
        IPVERSION_V6 = 2,	   /* IPv6 */
    }
}
