/*
 * Defines numeric broker identifiers plus two fixed sets of endpoint strings, one for production
 * and one for test, both keyed by broker-style names.
 */
namespace obdeTor
{
    /// <summary>
    /// Utils.AppConfig.registryname turns the brokerid value from clientargs into this enum with
    /// Enum.Parse, which accepts either a member name or its number, so "7" yields VALBENIX. An
    /// undefined number such as "99" still parses and prints as "99", while an unknown name throws.
    /// Numbering runs from 1 to 21, then jumps to 88 and 90.
    /// </summary>
    public enum EnumBroker
    {
        CNS = 1,
        CALTENOR = 2,
        VELVILIO = 3,
        MST = 4,
        CGS = 5,
        PST = 6,
        VALBENIX = 7,
        ASP = 8,
        KTB = 9,
        AWS = 10,
        CALDANO = 11,
        OBBERA = 12,
        LH = 13,
        AEC = 14,
        TNS = 15,
        GBX = 16,
        FSS = 17,
        UOB = 18,
        KSEC = 19,
        ZALLARIA = 20,
        KSS = 21,
        DEMO = 88,
        MOU = 90
    }

    /// <summary>
    /// Holds one constant endpoint string per broker name. Several names here, such as BYD, KF, KS,
    /// LHSec and CGS_CALDANO, match no EnumBroker member, so a lookup by the enum's names cannot
    /// reach every entry.
    /// </summary>
    public static class ProductionBrokerURL
    {
        public const string VALBENIX = "https://203.0.113.75/i2infoapi/i2info.ashx";
        public const string ASP = "http://203.0.113.20/i2infoApi/I2Info.ashx";
        public const string AWS = "https://trading.securities-one.example/i2infoApi/I2Info.ashx";
        public const string BYD = "http://203.0.113.24/i2infoApi/I2Info.ashx";
        public const string CGS = "https://172.17.64.27/i2infoApi/I2Info.ashx";
        public const string CGS_CALDANO = "https://itrade.securities-two.example/i2infoApi/I2Info.ashx";
        public const string CNS = "https://www.securities-three.example/i2infoApi/I2Info.ashx";
        public const string KF = "https://trading.securities-four.example/i2infoApi/I2Info.ashx";
        public const string KS = "https://203.0.113.26/i2infoApi/I2Info.ashx";
        public const string KSS = "https://203.0.113.76/i2infoapi/i2info.ashx";
        public const string CALTENOR = "https://www.securities-five.example/i2infoApi/I2Info.ashx";
        public const string LHSec = "https://www.securities-six.example/i2infoAPi/i2info.ashx";
        public const string MST = "http://203.0.113.110/i2infoApi/I2Info.ashx";
        public const string VELVILIO = "http://203.0.113.111/i2infoApi/I2Info.ashx";
        public const string OBBERA = "https://itrade.securities-seven.example/i2infoApi/I2Info.ashx";
    }

    /// <summary>
    /// Uses the same names as ProductionBrokerURL; for ASP, BYD, KS, MST and VELVILIO the test and
    /// production strings are identical.
    /// </summary>
    public static class TestBrokerURL
    {
        public const string VALBENIX = "http://203.0.113.143/i2infoApi/I2Info.ashx";
        public const string ASP = "http://203.0.113.20/i2infoApi/I2Info.ashx";
        public const string AWS = "http://203.0.113.80/i2infoApi/I2Info.ashx";
        public const string BYD = "http://203.0.113.24/i2infoApi/I2Info.ashx";
        public const string CGS = "https://203.0.113.161/i2infoApi/I2Info.ashx";
        public const string CGS_CALDANO = "http://203.0.113.60/i2infoApi/I2Info.ashx";
        public const string CNS = "http://203.0.113.43/i2infoApi/I2Info.ashx";
        public const string KF = "http://203.0.113.234/i2infoApi/I2Info.ashx";
        public const string KS = "https://203.0.113.26/i2infoApi/I2Info.ashx";
        public const string KSS = "https://203.0.113.75/i2infoapi/i2info.ashx";
        public const string CALTENOR = "http://203.0.113.130/i2infoApi/I2Info.ashx";
        public const string LHSec = "http://203.0.113.37/i2infoApi/I2Info.ashx";
        public const string MST = "http://203.0.113.110/i2infoApi/I2Info.ashx";
        public const string VELVILIO = "http://203.0.113.111/i2infoApi/I2Info.ashx";
        public const string OBBERA = "http://203.0.113.80/i2infoApi/I2Info.ashx";
    }
}
