/*
 * Holds the shared data shapes and code tables of the helpers as nested types of one static class.
 * ListItem carries a name with either a text or a byte payload. ConfigItems is a flat bag of
 * configuration and session fields. Container, LogLevel and the grid column enums define numeric
 * codes. ContainerDisplay, LogLevelDisplay and FieldName supply string constants. Nothing here
 * links an enum to its display struct, so the pairing by member name has to be kept in step by
 * hand when a member is added or renamed.
 */
namespace Tordelor.InfoBoxWebClient.Helpers.Tools
{
    public static class StructsEnumCodes
    {
        //
        // Struktura dat ke stažení ze serveru
        //
        public struct ListItem
        {
            /// <summary>
            /// Stores the given string as is, even null, which the Value getter turns into an empty
            /// string. It also sets an empty byte array, so an item built this way reads as text
            /// with no bytes.
            /// </summary>
            public ListItem(string name, string value) //string
            {
                mFileName = name;
                mstrValue = value;
                mbytValue = new byte[0];
            }
            /// <summary>
            /// Mirror of the string constructor: keeps the array reference passed in and blanks the
            /// text, so only ValueBytes carries data.
            /// </summary>
            public ListItem(string name, byte[] value) //bytes
            {
                mFileName = name;
                mbytValue = value;
                mstrValue = string.Empty;
            }
            /// <summary>
            /// Setting either Value or ValueBytes resets the other payload. An item therefore never
            /// holds text and bytes at once; the last setter called wins.
            /// </summary>
            public string Value
            {
                // A default(ListItem) has all three fields null. The null-coalescing getters make
                // it read as an empty name, an empty string and a zero-length array.
                get { return mstrValue ?? string.Empty; }
                set
                {
                    mstrValue = value ?? string.Empty;
                    mbytValue = new byte[0];
                }
            }
            public byte[] ValueBytes
            {
                // Returns the stored array itself, not a copy, so changing its elements changes
                // the item's bytes. Only a null field yields a fresh empty array on each call.
                get { return mbytValue ?? new byte[0]; }
                set
                {
                    mbytValue = value ?? new byte[0];
                    mstrValue = string.Empty;
                }
            }
            /// <summary>
            /// Because ListItem is a struct, assignment copies it. Setting Name or Value on a copy
            /// leaves the original unchanged.
            /// </summary>
            public string Name
            {
                get { return mFileName ?? string.Empty; }
                set { mFileName = value ?? string.Empty; }
            }
            /// <summary>
            /// Backs Name; all three fields are written only through the constructors and setters
            /// above.
            /// </summary>
            private string mFileName;
            private string mstrValue;
            private byte[] mbytValue;
        }
        //
        // Struktura konfigurace
        //
        public struct ConfigItems
        {
            /// <summary>
            /// ConfigItems has no constructor or validation. A default instance has null strings,
            /// zero numbers and false flags, and every field can be written directly by any caller.
            /// </summary>
            public string FilePath;                    // Path of the configFile
            public string ProxyAdress;
            public string ProxyTransportMode;
            public string ProxyCredentialType;
            public bool ProxyUseDefault;
            //
            // Hlavní (uživatelem nastavované) parametry
            //
            public string ParamEinsender;              // Klientovo ID
            public string ParamPasswort;               // Heslo
            public string ParamSavePfad;               // Ukládací cesta pro soubory stažené ze serveru
            /// <summary>
            /// The three bit-rate fields are plain ints with no range check here. A zero from a
            /// default instance passes through unchanged.
            /// </summary>
            public int ParamBitRateRsa;
            public int ParamBitRateAes;
            public int ParamBitRateSha;
            public string ParamLaborInfoKundenRTF;
            public string ParamLaborInfoKundenNr;
            public string ParamLaborInfoSecureSignatur;
            public string ParamArchivPfad;             // Adresář archivu
            /// <summary>
            /// Stored as a bare int; this struct gives no unit and no lower bound.
            /// </summary>
            public int ParamArchivDauer;               // Jak dlouho je archiv uchováván
            public bool ParamFileDelete;
            public bool ParamAutoUpdate;
            public bool ParamForceAutoUpdate;
            //
            // Parametry systémové a uživatelské
            //
            public string ParamLabLogo;
            public string ParamIpLabor;
            //
            // Logovací parametry
            //
            public string ParamLogPfad;
            public bool ParamShowProxy;
            public string ParamLogLevel;
            //
            // Ostatní parametry
            //
            public string ParamRemoteMaintenance;
            public string ParamRenameLDT2Name;
            public bool ParamArchivTimestamp;
            public bool ParamTagesabruf;
            //
            // Spustitelné funkce přes parametry
            //
            public bool CallStart;
            public bool CallStop;
            public bool CallSilent;
            public bool CallIfLdtNo;
            public bool CallForceUpdate;
            //
            // Interní aplikační nastavení
            //
            public string AppVersion;
            public string AppConfigVersion;
            public int AppConfigSignature;
            /// <summary>
            /// The session fields are separate from the Param bit rates. For example,
            /// SessionAesKeySize is not derived from ParamBitRateAes anywhere in this code.
            /// </summary>
            public long SessionId;
            /// <summary>
            /// Key material is kept as strings; the struct fixes no encoding for them.
            /// </summary>
            public string SessionRsaPublicKey;         // RSA veřejný klíč
            public string SessionRsaPrivateKey;        // RSA soukromý klíč
            public string SessionAesKey;               // AES klíč
            public string SessionAesIv;                // AES iv
            public int SessionAesKeySize;              // Délka AES klíče
            public int SessionShaKeySize;              //Délka SHA klíče
            public bool LockConfig;
        }
        //
        // Container transferdata na web service
        //
        public enum Container
        {
            /// <summary>
            /// NONE is -1, outside the 0–10 run of real containers, so a range check of 0 through
            /// 10 excludes it.
            /// </summary>
            NONE = -1,
            VERSION = 0,         //"Versionsabfrage"
            UPDATE_GET = 1,      //"Update-Empfang"
            UPDATE_SEND = 2,     //"Update senden"
            FILE_LIST = 3,       //"Dateiliste abfragen"
            GET_FILES = 4,       //"Dateiabruf"
            GET_FILES_DAY = 5,   //"Tagesabruf"
            SEND_FILES = 6,      //"Dateien senden"
            RECV_LOGS = 7,       //"Logs empfangen"
            GET_LABOR_INFO = 8,  //"Laborinfo"
            KEY_GET = 9,         //"Login"
            LOGOUT = 10          //"Logout"
        }
        /// <summary>
        /// Each constant here has the same name as a Container member. For example,
        /// Container.GET_FILES_DAY (5) pairs with "Tagesabruf". Mapping one to the other needs code
        /// written elsewhere, such as a switch on the enum value.
        /// </summary>
        public struct ContainerDisplay
        {
            /// <summary>
            /// NONE displays as "N/A" rather than a German label.
            /// </summary>
            public const string NONE = "N/A";
            public const string VERSION = "Versionsabfrage";
            public const string UPDATE_GET = "Update-Empfang";
            public const string UPDATE_SEND = "Update senden";
            public const string FILE_LIST = "Dateiliste abfragen";
            public const string GET_FILES = "Dateiabruf";
            public const string GET_FILES_DAY = "Tagesabruf";
            public const string SEND_FILES = "Dateien senden";
            public const string RECV_LOGS = "Logs empfangen";
            public const string GET_LABOR_INFO = "Laborinfo";
            public const string KEY_GET = "Login";
            public const string LOGOUT = "Logout";
        }
        public struct FieldName
        {
            /// <summary>
            /// Every FieldName constant's value is spelled exactly like its member name, for
            /// example SID is "SID".
            /// </summary>
            public const string USER = "USER";
            public const string PSW = "PSW";

            public const string P_KEY = "P_KEY";
            public const string AES_KEY = "AES_KEY";
            public const string AES_IV = "AES_IV";
            public const string SID = "SID";

            public const string K_BITS_RSA = "K_BITS_RSA";
            public const string K_BITS_AES = "K_BITS_AES";
            public const string K_BITS_SHA = "K_BITS_SHA";
            public const string SIGN = "SIGN";
            public const string VERS = "VERS";
            public const string VERSCONF = "VERSCONF";
            public const string EXE_LEN = "EXE_LEN";

            public const string FILE = "FILE";
            public const string SYSINFO = "SYSINFO";
            public const string LOGLEVEL = "LOGLEVEL";

            public const string FEATURE_LICENSE = "FEATURE_LICENSE";
            public const string SHIPPINGCONTROL = "SHIPPINGCONTROL";
        }
        //
        // Logovací úrovně
        //
        public enum LogLevel
        {
            /// <summary>
            /// The numbers do not follow severity: ERROR (3) sits below WARN (4), and INFO (1)
            /// below DEBUG (2). A numeric comparison such as level &gt;= WARN therefore leaves out
            /// ERROR.
            /// </summary>
            CLIENT = 0,
            INFO = 1,
            DEBUG = 2,
            ERROR = 3,
            WARN = 4,
            FATAL = 5,
            ALL = 6,
            OFF = 7,
            /// <summary>
            /// INVALID is declared last but has the lowest value, -1.
            /// </summary>
            INVALID = -1
        }
        // Názvy logovacích úrovní
        public struct LogLevelDisplay
        {
            public const string CLIENT = "Client-Level";
            public const string DEBUG = "Debug-Level";
            public const string INFO = "Info-Level";
            public const string WARN = "Warning-Level";
            public const string ERROR = "Error-Level";
            public const string FATAL = "Fatal-Error-Level";
            public const string ALL = "Alles anzeigen";
            public const string OFF = "Log deaktivieren";
        }
        //
        // Pozice v datagridech
        //
        public enum TablePositionsControl
        {
            /// <summary>
            /// Each value is a zero-based column index into the grid it names. Reordering columns
            /// in that grid without updating the enum would point code at the wrong column.
            /// </summary>
            ColumnSelector = 0,
            ColumnIcon = 1,
            ColumnIndex = 2,
            ColumnId = 3,
            ColumnName = 4,
            ColumnImport1 = 5,
            ColumnImportX = 6,
            ColumnImports = 7,
            ColumnFile = 8,
            ColumnList = 9,
            ColumnFileSizeBytes = 10,
            ColumnFileSize = 11,
            ColumnReports = 12,
            ColumnShipping = 13,
            ColumnRequest = 14
        }
        public enum TablePositionsGroups
        {
            /// <summary>
            /// Groups and ShippingTypes use the same three-column layout: selector, Id, Name.
            /// </summary>
            ColumnSelector = 0,
            ColumnId = 1,
            ColumnName = 2
        }
        public enum TablePositionsSender
        {
            /// <summary>
            /// Sender inserts ColumnIndex at 1, shifting Id and Name one place right compared with
            /// the Groups layout.
            /// </summary>
            ColumnSelector = 0,
            ColumnIndex = 1,
            ColumnId = 2,
            ColumnName = 3
        }
        public enum TablePositionsShipping
        {
            /// <summary>
            /// The trailing comma after ColumnFileName is allowed in C# and adds no member.
            /// </summary>
            ColumnSelector = 0,
            ColumnSenderId = 1,
            ColumnSender = 2,
            ColumnBarcode = 3,
            ColumnReports = 4,
            ColumnImports = 5,
            ColumnType = 6,
            ColumnImportDate = 7,
            ColumnRequest = 8,
            ColumnFileList = 9,
            ColumnFileName = 10,
        }
        public enum TablePositionsShippingTypes
        {
            ColumnSelector = 0,
            ColumnId = 1,
            ColumnName = 2
        }
        public enum TablePositionsWebService
        {
            /// <summary>
            /// Like every table enum here, the column indexes start with ColumnSelector at 0.
            /// </summary>
            ColumnSelector = 0,
            ColumnPic = 1,
            ColumnSenderId = 2,
            ColumnSender = 3,
            ColumnGroup = 4,
            ColumnLogin = 5,
            ColumnLogout = 6,
            ColumnRequest = 7,
            ColumnContainer = 8,
            ColumnSession = 9
        }
        public enum UpdateStatus
        {
            /// <summary>
            /// Uses the implicit values 0 and 1, so NoUpdate is also the default value.
            /// </summary>
            NoUpdate,
            Updated
        }
        public enum PicturePositions
        {
            /// <summary>
            /// The values run 0 through 23 with no gaps, so they can serve directly as indexes into
            /// a collection of 24 entries in this order.
            /// </summary>
            LOGO = 0,
            IMPORT = 1,
            IMPORT_ADD = 2,
            IMPORT_DELETE = 3,
            WARNING = 4,
            EARTH1 = 5,
            EARTH2 = 6,
            EARTH_ADD = 7,
            EARTH_TIME = 8,
            EARTH_DELETE = 9,
            CALENDAR = 10,
            SPACER = 11,
            SENDER = 12,
            WORKPLACE = 13,
            WORKPLACE_ADD = 14,
            WORKPLACE_DELETE = 15,
            DATAIMPORT_DELETE = 16,
            GEAR = 17,
            BLUE_BOOK_OPEN = 18,
            DOCTOR32 = 19,
            MAIL = 20,
            FOLDER32 = 21,
            NAV_REFRESH_GREEN = 22,
            NAV_REFRESH_RED = 23
        }
    }
}
