/*
 * Builds tagged rich-text strings for mixed content (plain text, links, images and prefabs) from
 * pooled config objects. A caller takes a MixTypeTextConfig from JDRichTextTool, or takes a group
 * that draws configs from the same pool, and fills in its fields. The caller then hands it to a
 * GenTextAndPutToPool overload, which writes into one shared static StringBuilder, returns the
 * string and pushes the object back to its pool. GenText on each config switches on MixType to a
 * writer that appends either raw content or a tag with optional color, size, url or content
 * attributes. Once handed back, a config or group belongs to the pool again and should not be
 * touched.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class JDRichTextTool
{
    /// <summary>
    /// Pool of single configs; the third callback calls Reset, so a reused config comes back as
    /// Normal text with no size, color, content or url.
    /// </summary>
    private static ObjectPool<MixTypeTextConfig> _configPool = new ObjectPool<MixTypeTextConfig>(() => new MixTypeTextConfig(),
        null,
        (MixTypeTextConfig cfg) =>
        {
            cfg.Reset();
        }
    );
    /// <summary>
    /// Pool of groups; its callback clears the group's list of configs.
    /// </summary>
    private static ObjectPool<MixTypeTextConfigGroup> _groupPool = new ObjectPool<MixTypeTextConfigGroup>(() => new MixTypeTextConfigGroup(),
        null,
        (MixTypeTextConfigGroup group) =>
        {
            group.Reset();
        }
    );
    /// <summary>
    /// Shared by both generation overloads, which read their result out of it, so one generation
    /// has to finish before the next one starts.
    /// </summary>
    private static readonly StringBuilder _stringBuilder = new StringBuilder();
    /// <summary>
    /// The type set here decides which writer GenText picks later; the other fields rely on the
    /// pool callback's Reset.
    /// </summary>
    public static MixTypeTextConfig GetOneConfigFromPool(MixRichTextType mixType)
    {
        MixTypeTextConfig config = _configPool.Get();
        config.MixType = mixType;
        return config;
    }

    /// <summary>
    /// 生成文本，并放入pool中
    /// </summary>
    public static string GenTextAndPutToPool(MixTypeTextConfig config, bool clearBeforeGen = true)
    {
        if (clearBeforeGen)
        {
            // With clearBeforeGen false, the new text is appended after whatever the builder
            // already holds, and the returned string contains both; groups use this to join their
            // configs.
            _stringBuilder.Length = 0;
        }
        config.GenText(_stringBuilder);
        string res = _stringBuilder.ToString();
        // The config goes back to the pool only after its text was copied out, so the caller must
        // drop its reference.
        _configPool.Push(config);
        return res;
    }

    public static MixTypeTextConfigGroup GetGroup()
    {
        return _groupPool.Get();
    }

    public static string GenTextAndPutToPool(MixTypeTextConfigGroup group)
    {
        // This clear is what gives the group's chained appends an empty start, because
        // MixTypeTextConfigGroup.GenText does not clear the builder itself.
        _stringBuilder.Length = 0;
        string res = group.GenText();
        _groupPool.Push(group);
        return res;
    }
}

/// <summary>
/// UGUI的RichText类型
/// </summary>
public enum MixRichTextType
{
    /// <summary>
    /// 纯文本
    /// </summary>
    Normal,

    /// <summary>
    /// 超链接
    /// </summary>
    Link,

    /// <summary>
    /// 自定义图片
    /// </summary>
    Image,

    /// <summary>
    /// 自定义预设物体
    /// </summary>
    Prefab
}

/// <summary>
/// One piece of mixed rich text. Content is the text, the image path or the prefab path depending
/// on MixType, and the _isUse flags decide whether size and color attributes get written.
/// </summary>
public class MixTypeTextConfig
{
    public MixRichTextType MixType;
    private int _sizeW;
    private int _sizeH;
    private bool _isUseSize;

    // link类型只能有url。
    // image 类型可以有sizeW和sizeH
    public string Content;

    /// <summary>
    /// link的url
    /// </summary>
    public string URL;

    /// <summary>
    /// 文本颜色
    /// </summary>
    private Color _color;

    private bool _isUseColor;

    /// <summary>
    /// Sets the state a reused config is expected to start from; the pool callback calls it.
    /// </summary>
    public void Reset()
    {
        MixType = MixRichTextType.Normal;
        _sizeW = 0;
        _sizeH = 0;
        _isUseSize = false;
        Content = string.Empty;
        URL = string.Empty;
        _color = new Color();
        _isUseColor = false;
    }

    /// <summary>
    /// 设置图片大小
    /// </summary>
    /// <param name="w">宽</param>
    /// <param name="h">高</param>
    public void SetSize(int w, int h)
    {
        _isUseSize = true;
        _sizeW = w;
        _sizeH = h;
    }

    /// <summary>
    /// 清除对尺寸的设置
    /// </summary>
    public void ClearSize()
    {
        _isUseSize = false;
        _sizeW = 0;
        _sizeH = 0;
    }

    /// <summary>
    /// 设置文字颜色
    /// </summary>
    public void SetColor(Color color)
    {
        _color = color;
        _isUseColor = true;
    }

    /// <summary>
    /// 清除对颜色的设置
    /// </summary>
    public void ClearColor()
    {
        _color = new Color();
        _isUseColor = false;
    }

    /// <summary>
    /// 设置超链接文本的参数
    /// </summary>
    /// <param name="text">显示的超链接文字</param>
    /// <param name="url">url</param>
    /// <param name="linkColor">超链接文字颜色</param>
    public void SetLinkUrl(string text, string url, Color linkColor)
    {
        // Color is always switched on for links, so GenLink writes a Color attribute.
        SetColor(linkColor);
        URL = url;
        Content = text;
    }

    /// <summary>
    /// 设置扩展链接参数（用于跳转游戏内工具界面
    /// </summary>
    /// <param name="text">显示的超链接文字</param>
    /// <param name="color">超链接文字颜色</param>
    /// <param name="expansionType">扩展写法</param>
    /// <param name="param">跳转参数</param>
    public void SetExpansionLink(string text, Color color, int expansionType, params string[] param)
    {
        SetColor(color);
        this.Content = text;
        // The URL is the type number, a bar, then the params joined by ampersands: expansionType 3
        // with "a" and "b" gives "3|a&b", and with no params it gives "3|".
        StringBuilder builder = new StringBuilder();
        builder.Append(expansionType);
        builder.Append("|");
        for (int i = 0; i < param.Length; i++)
        {
            builder.Append(param[i]);
            if (i < param.Length - 1)
            {
                builder.Append("&");
            }
        }

        this.URL = builder.ToString();
    }

    /// <summary>
    /// 设置图片以及大小
    /// </summary>
    /// <param name="w">宽</param>
    /// <param name="h">高</param>
    public void SetImageAndSize(string imagePath, int w, int h)
    {
        Content = imagePath;
        SetSize(w, h);
    }

    /// <summary>
    /// 设置图片路径
    /// </summary>
    public void SetImage(string imagePath)
    {
        Content = imagePath;
    }

    /// <summary>
    /// 设置预设体以及大小
    /// </summary>
    /// <param name="w">宽</param>
    /// <param name="h">高</param>
    public void SetPrefabAndSize(string prefabPath, int w, int h)
    {
        Content = prefabPath;
        SetSize(w, h);
    }

    /// <summary>
    /// 设置预设体路径
    /// </summary>
    public void SetPrefab(string prefabPath)
    {
        Content = prefabPath;
    }

    /// <summary>
    /// 生成富文本
    /// </summary>
    public void GenText(StringBuilder sb)
    {
        // An unlisted enum value throws instead of writing nothing.
        switch (MixType)
        {
            case MixRichTextType.Normal:
                GenNormal(sb);
                break;
            case MixRichTextType.Link:
                GenLink(sb);
                break;
            case MixRichTextType.Image:
            case MixRichTextType.Prefab:
                GenImageOrPrefab(sb);
                break;
            default:
                throw new NotImplementedException($"mixType:[{MixType}]");
        }
    }

    private void GenNormal(StringBuilder sb)
    {
        sb.Append(Content);
    }

    private void GenLink(StringBuilder sb)
    {
        // A link without a url throws ArgumentException, so SetLinkUrl or SetExpansionLink must
        // run first; an empty Content is allowed.
        if (string.IsNullOrEmpty(URL))
        {
            throw new ArgumentException($"Link 类型必须设置url");
        }

        // Example output with red color and no size: <MixType=Link Color=#FF0000FF
        // Url=3|a&b>text</MixType>.
        sb.Append($"<MixType=Link ");
        GenColor(sb);
        GenSize(sb);
        sb.Append($"Url=");
        sb.Append(URL);
        sb.Append(">");
        sb.Append(Content);
        sb.Append("</MixType>");
    }

	private void GenImageOrPrefab(StringBuilder sb)
	{
		// Writes a self-closing tag: a 32 by 24 image gives <MixType=Img Size = (32,24)
		// Content=path/>. Color is never written for these two types, even when set.
		if (MixType == MixRichTextType.Image) { 
			sb.Append($"<MixType=Img ");
		} else if (MixType == MixRichTextType.Prefab) {
			sb.Append($"<MixType=Pfb ");
		}
		GenSize(sb);
		sb.Append($"Content=");
        sb.Append(Content);
        sb.Append("/>");
    }

    private void GenSize(StringBuilder sb)
    {
        if (_isUseSize)
        {
            // The trailing space separates this attribute from the next one.
            sb.Append($"Size = ({_sizeW},{_sizeH}) ");
        }
    }

    private void GenColor(StringBuilder sb)
    {
        if (_isUseColor)
        {
            sb.Append($"Color=#");
            // ToHtmlStringRGBA gives eight hex digits, with alpha last.
            sb.Append(ColorUtility.ToHtmlStringRGBA(_color));
            sb.Append(" ");
        }
    }
}

/// <summary>
/// Builds one string from several configs in the order they were added, each taken from the shared
/// config pool.
/// </summary>
public class MixTypeTextConfigGroup
{
    private List<MixTypeTextConfig> _texts = new List<MixTypeTextConfig>();

    public MixTypeTextConfig Add(MixRichTextType mixType)
    {
        // The config is owned by the pool and goes back there when GenText runs; the caller only
        // fills it in.
        MixTypeTextConfig config = JDRichTextTool.GetOneConfigFromPool(mixType);
        _texts.Add(config);
        return config;
    }

    public string GenText()
    {
        string text = null;
        for (int i = 0, size = _texts.Count; i < size; i++)
        {
            // Each call appends to the shared builder without clearing and returns everything
            // written so far, so the last value is all configs joined; an empty group returns
            // null.
            text = JDRichTextTool.GenTextAndPutToPool(_texts[i], false);
        }

        // The configs were already pushed back to the pool one by one, so only the references are
        // dropped here.
        _texts.Clear();
        return text;
    }

    public void Reset()
    {
        _texts.Clear();
    }
}
