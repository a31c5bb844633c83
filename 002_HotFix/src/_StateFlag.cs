/*
 * Instantiates the "_UnionIcon" prefab under a given root and drives it as a league emblem: a flag
 * image with an inner icon, plus a name label that starts hidden. Sprites come from the prefab's
 * ObjectGroup by names built from ids, such as "Icon" + 3 and "Flag" + 5. SetState is the main
 * entry: it picks the images for a league id, then either hides the label or fills it through
 * SetLeagueName. SetLeagueName places the label and the flag according to whether any image is
 * visible. Font colour and size are kept in fields, so overloads called without them reuse the
 * last values.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
public class _StateFlag
{
    public Transform transform { get; private set; }

    public GameObject gameObject
    {
        get
        {
            return this.transform.gameObject;
        }
    }

    public Image icon;
    public Image flagIcon;
    public RectTransform iconRect;
    public RectTransform flagIconRect;

    private Color _fontColor = Color.white;

    private int _fontSize = 22;

    /// <summary>
    /// IconCount and FlagCount are static and shared by all instances. A constructor fills each one
    /// while it is still zero, counting ObjectGroup references whose names match Icon or Flag
    /// followed by a digit.
    /// </summary>
    public static int IconCount
    {
        get;
        private set;
    }

    public static int FlagCount
    {
        get;
        private set;
    }
    readonly Text _textLeagueName;
    readonly ObjectGroup _objGroup;

    /// <summary>
    /// Every call adds another listener, so two calls make one click run both callbacks. The Button
    /// sits on the same object as flagIcon and is enabled here.
    /// </summary>
    public void SetClickCallBack(Action callback)
    {
        var button = flagIcon.GetComponent<Button>();
        button.enabled = true;
        button.onClick.AddListener(() =>
            {
                callback();
            });
    }

    public _StateFlag(Transform root)
    {
        this.transform = root;
        var go = GameObject.Instantiate<GameObject>(JDResources.Load<GameObject>("_UnionIcon"), this.transform);
        _objGroup = go.transform.GetComponent<ObjectGroup>();

        flagIcon = go.transform.GetComponent<Image>();
        icon = go.transform.Find<Image>("Icon", true);
        flagIconRect = flagIcon.rectTransform;
        iconRect = icon.rectTransform;
        _textLeagueName = go.transform.Find<Text>("TextName", true);
        _textLeagueName.gameObject.SetActive(false);

        if (IconCount == 0)
        {
            IconCount = _objGroup.GetPatternNameRefCount(@"Icon\d");
        }

        if (FlagCount == 0)
        {
            FlagCount = _objGroup.GetPatternNameRefCount(@"Flag\d");
        }
    }

    public void SetUnion(string iconStr)
    {
        if (string.IsNullOrEmpty(iconStr))
        {
            icon.enabled = false;
            flagIcon.enabled = false;
            return;
        }
        // The string is split on both '|' and ',', so "3|5" and "3,5" both give icon id 3 and flag
        // id 5. With fewer than two parts, both images are hidden.
        var ids = iconStr.Split('|', ',');

        if (ids.Length < 2)
        {
            icon.enabled = false;
            flagIcon.enabled = false;
            return;
        }
        icon.enabled = true;
        flagIcon.enabled = true;
        icon.sprite = _objGroup.Sprite("Icon" + ids[0]);
        flagIcon.sprite = _objGroup.Sprite("Flag" + ids[1]);
    }

    public void SetState(int leagueId, bool showLeagueName = false, Color fontColor = default(Color), int fontSize = 22)
    {
        // League id 0 hides the flag and shows a fixed sprite loaded from resources instead of
        // looking up the league.
        if (leagueId == 0)
        {
            SetFlag(-1);
            icon.enabled = true;
            icon.sprite = JDResources.Load<Sprite>("State/icon_153");
        }
        else
        {
            SetUnion(ServerLeagueList.Instance.GetLeagueIcon(leagueId));
        }

        // Hiding the name also moves the flag back to the root's centre, undoing the offset that
        // SetLeagueName applies when images are visible.
        if (!showLeagueName)
        {
            _textLeagueName.gameObject.SetActive(false);
            flagIconRect.localPosition = Vector3.zero;
        }
        else
        {
            _fontSize = fontSize;
            // A default Color counts as "no colour given" and keeps the previous _fontColor.
            // fontSize is always taken as passed.
            if (fontColor != default(Color))
            {
                _fontColor = fontColor;
            }
            SetLeagueName(leagueId);
        }
    }

    public void SetIcon(int iconId)
    {
        if (iconId < 0)
        {
            icon.enabled = false;
            return;
        }

        icon.enabled = true;
        icon.sprite = _objGroup.Sprite("Icon" + iconId);
    }

    public void SetFlag(int flagId)
    {
        if (flagId < 0)
        {
            flagIcon.enabled = false;
            return;
        }

        flagIcon.enabled = true;
        flagIcon.sprite = _objGroup.Sprite("Flag" + flagId);
    }

    public void SetLeagueName(string leagueName, Color fontColor, int fontSize)
    {
        _fontSize = fontSize;
        _fontColor = fontColor;

        _textLeagueName.gameObject.SetActive(true);
        _textLeagueName.text = leagueName;
        _textLeagueName.color = fontColor;
        _textLeagueName.fontSize = fontSize;

        // With neither image visible, the label is centred on the root. Otherwise the flag shifts
        // left by half its width and the label, pivoted on its left edge, starts half a flag width
        // to the right. For example, a 100-wide flag sits at x -50 and the text starts at x 50.
        if (!icon.enabled && !flagIcon.enabled)
        {
            flagIconRect.localPosition = Vector3.zero;
            _textLeagueName.rectTransform.pivot = new Vector2(0.5f, 0.5f);
            _textLeagueName.alignment = TextAnchor.MiddleCenter;
            _textLeagueName.rectTransform.localPosition = Vector3.zero;
        }
        else
        {
            float w = flagIconRect.rect.width / 2;
            flagIconRect.localPosition = new Vector3(-w, 0.5f);
            _textLeagueName.rectTransform.pivot = new Vector2(0, 0.5f);
            _textLeagueName.alignment = TextAnchor.MiddleLeft;
            _textLeagueName.rectTransform.localPosition = new Vector3(w, 0.5f);
        }
    }

    public void SetLeagueName(string leagueName)
    {
        SetLeagueName(leagueName, _fontColor, _fontSize);
    }

    public void SetLeagueName(int leagueId, Color fontColor, int fontSize)
    {
        _fontSize = fontSize;
        _fontColor = fontColor;

        // League id 1 shows "-" instead of a name from ServerLeagueList, after storing the colour
        // and size.
        if (leagueId == 1)
        {
            SetLeagueName("-", fontColor, fontSize);
            return;
        }

        SetLeagueName(ServerLeagueList.Instance.GetLeagueName(leagueId), fontColor, fontSize);
    }

    private void SetLeagueName(int leagueId)
    {
        SetLeagueName(leagueId, _fontColor, _fontSize);
    }

    public void SetActive(bool active)
    {
        transform.gameObject.SetActive(active);
    }
}
