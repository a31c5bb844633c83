/// <summary>
/// Names mapped to int sound ids; the names do not follow the numeric order of their values, with
/// ID_2001 = 8 and ID_2003 = 7. ST_None = 0, and ID_10001 to ID_10012 each hold their own number.
/// Several names share one value: ID_3016, ID_3021 and ID_3026 are all 52, and ID_2105 and ID_2106
/// are both 153. Any code that handles sounds by value plays the same id for each of these, and one
/// switch cannot list two of them as cases. Because these are const fields, every value is compiled
/// into the code that reads it.
/// </summary>
public static class SoundType
{
    public const int ST_None = 0;

    public const int ID_1003 = 1;
    public const int Bg_01 = 2;
    public const int Bg_02 = 3;
    public const int Bg_04 = 4;


    public const int Bg_05 = 45;
    public const int Bg_06 = 46;
    public const int Bg_07 = 124;
    public const int Bg_08 = 125;
    public const int Bg_09 = 126;
    public const int ID_3031 = 96;
    public const int ID_3032 = 97;
    public const int ID_3033 = 98;

    public const int ID_2001 = 8; //舰队出击
    public const int ID_2002 = 9; //舰队返航
    public const int ID_2003 = 7; //行军途中
    public const int ID_2004 = 10;
    public const int ID_2005 = 13; //配队释放
    public const int ID_2006 = 14; //编队激活
    public const int ID_2007 = 16;
    public const int ID_2008 = 24; //发现资源海，点击前往
    public const int ID_2009 = 25; //前往资源海
    public const int ID_2010 = 26;
    public const int ID_2011 = 27;
    public const int ID_2012 = 28;
    public const int ID_2018 = 63;
    public const int ID_2017 = 62;

    public const int ID_2037 = 82;
    public const int ID_2038 = 83;
    public const int ID_2039 = 84;
    public const int ID_2040 = 85;
    public const int ID_2041 = 86;
    public const int ID_2043 = 88;
    public const int ID_2044 = 89;
    public const int ID_2045 = 90;
    public const int ID_2046 = 91;
    public const int ID_2047 = 92;
    public const int ID_2048 = 93;
    public const int ID_2049 = 94;
    public const int ID_2050 = 95;
    public const int ID_2051 = 100;
    public const int ID_2052 = 101;
    public const int ID_2053 = 66;
    public const int ID_2054 = 71;
    public const int ID_2056 = 106;
    public const int ID_2057 = 107;

    public const int ID_2058 = 108;

    public const int ID_2059 = 109;
    public const int ID_2060 = 110;
    public const int ID_2061 = 111;
    public const int ID_2062 = 112;

    public const int ID_2063 = 113;
    public const int ID_2064 = 114;
    public const int ID_2065 = 115;
    public const int ID_2066 = 116;
    public const int ID_2067 = 117;
    public const int ID_2068 = 118;
    public const int ID_2069 = 119;
    public const int ID_2070 = 120;
    public const int ID_2071 = 121;
    public const int ID_2072 = 122;

    public const int ID_2073 = 127;
    public const int ID_2074 = 128;
    public const int ID_2075 = 129;
    public const int ID_2076 = 130;
    public const int ID_2077 = 131;
    public const int ID_2078 = 132;
    public const int ID_2079 = 133;
    public const int ID_2080 = 134;
    public const int ID_2081 = 135;
    public const int ID_2082 = 136;
    public const int ID_2083 = 137;
    public const int ID_2084 = 138;
    public const int ID_2085 = 139;
    public const int ID_2086 = 140;
    public const int ID_2087 = 141;

    public const int ID_2088 = 143;

    public const int ID_2089 = 142;

    public const int ID_2090 = 144;

    public const int ID_2091 = 145;

    public const int ID_2092 = 146;

    public const int ID_2093 = 147;

    public const int ID_2013 = 32;
    public const int ID_2014 = 33;
    public const int ID_2015 = 38;
    public const int ID_2016 = 17;
    public const int ID_2019 = 64;
    public const int ID_2020 = 65;
    public const int ID_2028 = 73;
    public const int ID_2029 = 74;
    public const int ID_2034 = 79;
    public const int ID_2055 = 105;
    public const int ID_3001 = 11;
    public const int ID_3002 = 12;
    public const int ID_3003 = 15;
    public const int ID_3004 = 19;
    public const int ID_3005 = 20;
    public const int ID_3006 = 21;
    public const int ID_3007 = 22;
    public const int ID_3008 = 23;
    public const int ID_3009 = 29; //通讯tab切换声音
    public const int ID_3010 = 30; //通讯切换tab
    public const int ID_3011 = 36;
    public const int ID_3012 = 37;
    public const int ID_3013 = 31;
    public const int ID_3014 = 43;
    public const int ID_3015 = 44;
    public const int ID_3016 = 52;
    public const int ID_3017 = 48;
    public const int ID_3018 = 49;
    public const int ID_3019 = 50;
    public const int ID_3020 = 51;
    public const int ID_3021 = 52;
    public const int ID_3022 = 58;
    public const int ID_3023 = 59;
    public const int ID_3024 = 60;
    public const int ID_3025 = 61;
    public const int ID_3026 = 52;
    public const int ID_3027 = 53;
    public const int ID_3028 = 54;
    public const int ID_3029 = 55;
    public const int ID_3030 = 56;
    public const int ID_4001 = 5;
    public const int ID_4002 = 18;
    public const int ID_4003 = 34;
    public const int ID_4004 = 35;
    public const int ID_5001 = 6;
    public const int ID_5002 = 39;
    public const int ID_5003 = 40;
    public const int ID_5004 = 41;
    public const int ID_5005 = 42;
    public const int ID_2022 = 67;
    public const int ID_2023 = 68;
    public const int ID_2030 = 75;
    public const int ID_2031 = 76;
    public const int ID_2032 = 77;
    public const int ID_2033 = 78;
    public const int ID_2035 = 80;
    public const int ID_2036 = 81;

    public const int ID_2100 = 148;
    public const int ID_2101 = 149;
    public const int ID_2102 = 150;
    public const int ID_2103 = 151;
    public const int ID_2104 = 152;
    public const int ID_2105 = 153;
    public const int ID_2106 = 153;
    
    public const int ID_2200 = 155; 
    public const int ID_2201 = 156; 
    public const int ID_2202 = 157; 
    // 报告音效 (values chosen: next free)
    public const int BUILD_COMPLETE = 158;
    public const int RES_COLLECT = 159;
    public const int RECRUIT_HERO = 160;

    //通用音效用的策划音效
    public const int ID_10001 = 10001;
    public const int ID_10002 = 10002;
    public const int ID_10003 = 10003;
    public const int ID_10004 = 10004;
    public const int ID_10005 = 10005;
    public const int ID_10006 = 10006;
    public const int ID_10007 = 10007;
    public const int ID_10008 = 10008;
    public const int ID_10009 = 10009;
    public const int ID_10010 = 10010;
    public const int ID_10011 = 10011;
    public const int ID_10012 = 10012;
}
