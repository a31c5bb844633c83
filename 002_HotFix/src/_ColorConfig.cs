/*
 * Keeps colour tables and converters in one static place. Quality-indexed arrays, ten entries
 * each, give commander colours as Color values or hex strings, and league lookups pick a colour by
 * asking PlayerInfo whether a league is the player's own. Fixed button, slider and outline colours
 * are exposed as fields. Helpers convert a packed uint or a hex string to a Color. Some lookups
 * clamp the index, while others index the array directly and need a valid quality from the caller.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using System.Globalization;
using System.Resources;

/// <summary>
/// 统一颜色管理
/// </summary>
public static class _ColorConfig
{
    
    /// <summary>
    /// 默认联盟颜色
    /// </summary>
    public static string _defaultLeagueColor = "ffffff";
    /// <summary>
    /// 指挥官品质颜色集合
    /// </summary>
    static readonly Color[] _qua = new Color[]
        {
             new Color(1, 0.8f, 0),
             new Color(0.8f, 0.8f, 0.8f), 
             new Color(0,0.8f,1), 
             new Color(0,1,0.2f), 
             new Color(1,0.8f,0), 
             new Color(1, 0.2f, 0.2f), 
             new Color(0.8f,0.2f,1),
             new Color(0,1,1), 
             new Color(1, 0.6f, 0), 
             new Color(0, 0.4f, 1)
        };
    /// <summary>
    /// 指挥官品质发光颜色集合
    /// </summary>
    static readonly Color[] _quaLightColor = new Color[]
    {
         new Color(1, 1, 1,0),
         new Color(0.615f, 0.767f, 0.855f), 
         new Color(0f,0.6f,1f), 
         new Color(0,1,0.2f), 
         new Color(1,0.8f,0),
         new Color(1, 0.2f, 0.2f), 
         new Color(0.8f,0.2f,1),
         new Color(0,1,1), 
         new Color(1, 0.6f, 0), 
         new Color(0, 0.4f, 1)
    };
    /// <summary>
    /// 联盟颜色
    /// </summary>
    static readonly Color[] _quaState = new Color[]
    {
        new Color(0.8f,0.2f,1),
        new Color(0,1,0.2f),
        new Color(0,0.8f,1f),
        new Color(1, 0.2f, 0.2f)
    };



    /// <summary>
    /// 指挥官品质颜色集合
    /// </summary>
    static readonly Color[] _quaColorHSV = new Color[]
        {
             new Color(1, 1, 1,0),
             new Color(0.8f, 0.8f, 0.8f), 
             new Color(0f,0.6f,1), 
             new Color(0,1,0), 
             new Color(1,0.8f,0), 
             new Color(1, 0.2f, 0.2f), 
             new Color(0.8f,0.2f,1),
             new Color(0,1,1), 
             new Color(1, 0.6f, 0), 
             new Color(0, 0.4f, 1)
        };
    /// <summary>
    /// 指挥官品质颜色字符串集合
    /// </summary>
    static readonly string[] _quaColorText = new string[]
        {
            "#FFCC00FF", 
            "#CCCCCCFF", 
            "#00CCFFFF", 
            "#00FF33FF", 
            "#FFCC00FF", 
            "#FF3333FF", 
            "#CC33FFFF", 
            "#00FFFFFF", 
            "#FF9900FF", 
            "#0066FFFF" 
        };
    /// <summary>
    /// 指挥官品质颜色字符串集合
    /// </summary>
    static readonly string[] _shipDefQuaColorText = new string[]
    {
        "#FFCC00FF",
        "#CCCCCCFF",
        "#00CCFFFF",
        "#00FF00FF",
        "#FFCC00FF",
        "#FF3333FF",
        "#CC33FFFF",
        "#00FFFFFF",
        "#FF9900FF",
        "#0066CCFF"
    };
    /// <summary>
    /// 血条黄色
    /// </summary>
    public static Color HPSliderYellow = new Color(255 / 255f, 160 / 255f, 0);
    /// <summary>
    /// 血条绿色
    /// </summary>
    public static Color HPSliderGreen = new Color(0, 255 / 255f, 0);

    /// <summary>
    /// 日历颜色
    /// </summary>
    public static readonly Color[] CalendarColor = new Color[]
    {
        new Color(204 / 255f, 51 / 255f, 255 / 255f, 1.0f),   //紫色
        new Color(1.0f, 51 / 255f, 51 / 255f, 1.0f),		//红色
        new Color(1.0f, 204 / 255f, 0, 1.0f),				//黄色
        new Color(0, 1.0f, 0, 1.0f),					//绿色
        new Color(0, 204 / 255f, 1.0f, 1.0f),				//蓝色

    };

    /// <summary>
    /// 日历文本颜色
    /// </summary>
    public static readonly Color[] CalendarTextColor = new Color[]
    {
        new Color(122 / 255f, 33 / 255f, 193 / 255f, 1.0f),      //紫色
        new Color(158 / 255f,31 / 255f ,31 / 255f , 1.0f),       //红色
        new Color(186 / 255f , 127 / 255f , 25 /255f , 1.0f),    //黄色
        new Color(18 / 255f , 151 / 255f , 57 / 255f , 1.0f),    //绿色
         new Color(28 / 255f , 138 / 255f , 171 / 255f , 1.0f),    //蓝色
    };


    /// <summary>
    /// These button colours are returned by GetBtnColor for ids 1 to 6.
    /// </summary>
    public static Color ButtonGolden = new Color(1, 170 / 255f, 0);
    public static Color ButtonGreen = new Color(0f / 255f, 255f / 255f, 0f / 255f, 1.0f);
    public static Color ButtonRed = new Color(1, 0f / 255f, 0f / 255f, 1.0f);
    public static Color ButtonPurple = new Color(204 / 255f, 51 / 255f, 255 / 255f, 1.0f);
    public static Color ButtonGray = new Color(0.615f, 0.767f, 0.855f);
    public static Color ButtonCyan = new Color(0f / 255f, 200f / 255f, 255f / 255f);
    /// <summary>
    /// 坐标文字金色
    /// </summary>
    public static Color CoordTextGolden = new Color(1, 170 / 255f, 0, 1);

    /// <summary>
    /// 黄色进度条颜色
    /// </summary>
    public static Color SliderYellow = new Color(1, 174 / 255f, 0);
    /// <summary>
    /// 红色进度条颜色
    /// </summary>
    public static Color SliderRed = new Color(220 / 255f, 0, 0);
    /// <summary>
    /// 蓝色进度条颜色
    /// </summary>
    public static Color SliderBlue = new Color(0, 168 / 255f, 200 / 255f);
    /// <summary>
    /// 绿色进度条颜色
    /// </summary>
    public static Color SliderGreen = new Color(0, 214 / 255f, 20 / 255f);
    /// <summary>
    /// 青色进度条颜色
    /// </summary>
    public static Color SliderCyan = new Color(0, 224 / 255f, 194 / 255f);

    public enum SliderColor
    {
        Yellow,
        Red,
        Blue,
        Green,
        Cyan,
    }

    /// <summary>
    /// Each outline has alpha 128/255, about 0.5, so it is half transparent; SetSliderTextColor
    /// picks one.
    /// </summary>
    public static Color SliderOutlineYellow = new Color(167 / 255f, 107 / 255f, 0 / 255f, 128 / 255f);
    public static Color SliderOutlineRed = new Color(122 / 255f, 0 / 255f, 0 / 255f, 128 / 255f);
    public static Color SliderOutlineBlue = new Color(0 / 255f, 100 / 255f, 132 / 255f, 128 / 255f);
    public static Color SliderOutlineGreen = new Color(0 / 255f, 130 / 255f, 40 / 255f, 128 / 255f);
    public static Color SliderOutlineCyan = new Color(0 / 255f, 100 / 255f, 88 / 255f, 128 / 255f);

    public static int MaxQualityIndex
    {
        // _qua has ten entries, so the highest valid quality is 9.
        get { return _qua.Length - 1; }
    }

    /// <summary>
    /// 获取指挥官品质颜色
    /// </summary>
    /// <param name="qua">品质类型</param>
    /// <returns></returns>
	public static Color GetQuaColor(int qua)
	{
        int number = qua;
		// There is no range check, so a quality outside 0 to MaxQualityIndex throws
		// IndexOutOfRangeException.
		return _qua[number];
	}
    /// <summary>
    /// 获取指挥官品质发光颜色
    /// </summary>
    /// <param name="qua">品质类型</param>
    /// <returns></returns>
    public static Color GetLightQuaColorHSV(int qua)
    {
        int number = qua;
        // This indexes the glow table directly and has the same 0 to 9 range.
        return _quaLightColor[number];
    }
    /// <summary>
    /// 联盟名颜色
    /// </summary>
    /// <param name="league"></param>
    /// <returns></returns>
    public static Color GetLeagueColor_clr(int league)
    {
        // Leagues zero or below take entry 0; own league takes entry 2; any other league takes
        // entry 3.
        if(league==0||league<=0)
        {
            return _quaState[0];
        }
        if (PlayerInfo.Instance.IsMyLeague(league,false))
        {
            return _quaState[2];
        }
        else
        {

            return _quaState[3];
        }
    }
    /// <summary>
    /// 获取指挥官品质颜色
    /// </summary>
    /// <param name="qua"></param>
    /// <returns></returns>
    public static Color GetQuaColorHSV(int qua)
    {
        int number = qua;
        // This also indexes directly with no range check.
        return _quaColorHSV[number];
    }
    /// <summary>
    /// 获取指挥官品质颜色字符串
    /// </summary>
    /// <param name="qua"></param>
    /// <returns></returns>
	public static string GetQuaColorText(this int qua)
	{
        // An extension method on int: out-of-range values such as -1 or 10 fall back to index 1.
        if (qua < 0 || qua >= _quaColorText.Length)
            qua = 1;
		return _quaColorText[qua];
	}

    public static string GetShipDefQuaColorText(int qua)
    {
        // The bound comes from _quaColorText, which has the same ten-entry length as
        // _shipDefQuaColorText.
        if (qua < 0 || qua >= _quaColorText.Length)
            qua = 1;
        return _shipDefQuaColorText[qua];
    }
    /// <summary>
    /// 获取联盟颜色
    /// </summary>
    /// <param name="league">联盟标志</param>
    /// <returns></returns>
    public static string GetLeagueColor(int league)
    {
        string color = string.Empty;
        // League 0 and foreign leagues get the same string; only the player's own league gets the
        // other one. Negative ids are passed to IsMyLeague here.
        if (league == 0)
        {
            color = "#FF3333FF";
        }
        else if (PlayerInfo.Instance.IsMyLeague(league, false))
        {
            color = "#00CCFFFF";
        }
        else
        {
            color = "#FF3333FF";
        }
        return color;
    }

    /// <summary>
    /// 通过十六进制RGBA获取Color转换
    /// </summary>
    /// <param name="RGBA"></param>
    /// <returns></returns>
    public static Color GetColorByRGBA(uint RGBA)
    {
        // The bytes are unpacked from high to low as R, G, B, A: 0x11223344 gives r 17, g 34, b
        // 51, a 68. The Color32 is converted implicitly to a Color with each channel divided by
        // 255.
        uint r = (RGBA & 0xFF000000) >> 24;
        uint g = (RGBA & 0x00FF0000) >> 16;
        uint b = (RGBA & 0x0000FF00) >> 8;
        uint a = (RGBA & 0x000000FF);
        return new Color32((byte)r, (byte)g, (byte)b, (byte)a);
    }

    public static void SetSliderTextColor(Text text, SliderColor color)
    {
        // An existing Outline is reused, and one is added only if missing; only its effect colour
        // changes.
        Outline comp = text.GetComponent<Outline>();
        if (comp == null)
            comp = text.gameObject.AddComponent<Outline>();

        switch (color)
        {
            case SliderColor.Yellow:
                {
                    comp.effectColor = _ColorConfig.SliderOutlineYellow;
                    break;
                }

            case SliderColor.Red:
                {
                    comp.effectColor = _ColorConfig.SliderOutlineRed;
                    break;
                }
            case SliderColor.Blue:
                {
                    comp.effectColor = _ColorConfig.SliderOutlineBlue;
                    break;
                }
            case SliderColor.Green:
                {
                    comp.effectColor = _ColorConfig.SliderOutlineGreen;
                    break;
                }
            case SliderColor.Cyan:
                {
                    comp.effectColor = _ColorConfig.SliderOutlineCyan;
                    break;
                }
        }


    }


    public static Color GetBtnColor(int cid)
    {
        // Any id outside 1 to 6, including 0, falls back to golden.
        switch (cid)
        {
            case 1:
                return ButtonGolden;
            case 2:
                return ButtonGreen;
            case 3:
                return ButtonRed;
            case 4:
                return ButtonPurple;
            case 5:
                return ButtonGray;
            case 6:
                return ButtonCyan;
            default:
                return ButtonGolden;
        }
    }


    public static Color HexToColor(string hex)
    {
        // Strings shorter than six characters return magenta instead of being parsed.
        if (hex.Length < 6)
        {
            return Color.magenta;
        }
        // A leading '#' is optional; "#102030" becomes "102030", giving r 16, g 32, b 48 and alpha
        // 255. Characters that are not hex digits make byte.Parse throw FormatException.
        hex = hex.Replace("#", "");

        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        byte a = 255;
        // Only an eight-character string supplies alpha; any other length keeps it at 255.
        if (hex.Length == 8)
        {
            a = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);
        }
        Color32 color = new Color32(r, g, b, a);
        return color;
    }
}
