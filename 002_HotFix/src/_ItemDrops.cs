/*
 * Shows a timed popup summarizing dropped items. Input arrives either from an ITEM_DROPS push,
 * whose JSON carries a mail id and an item string, or from SetData. DataCheck turns the items into
 * text lines. Only when at least one line is produced does RefreshUI size the background, lift the
 * canvas above the main menu and start a 10-second fade whose completion hides the popup. Clicking
 * the popup either jumps to the reward pirate tied to the saved mail id or opens the matching
 * mail, then hides. Deleting a mail hides the popup if its mail is gone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class _ItemDrops
{
    private ObjectGroup UI;
    private Canvas _canvas;
    public GameObject GraphDrop;
    private Text GraphName;
    private GameObject _text;
    /// <summary>
    /// Up to five summary lines; qualifying items beyond that are not shown.
    /// </summary>
    private string[] content = new string[5];

    public P_WorldItemDrops _info;

    /// <summary>
    /// Created lazily on first Inst access; Init must still be called with the UI group before
    /// pushes or SetData, since DataCheck uses fields assigned there.
    /// </summary>
    public static _ItemDrops _inst;
    public static _ItemDrops Inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new _ItemDrops();
            }

            return _inst;
        }
    }

    /// <summary>
    /// 底图显示的邮件ID，若不存在则底图消失
    /// </summary>
    int _showMid = 0;
    /// <summary>
    /// 展示是否再显示
    /// </summary>
    bool _isShowing = false;


    public void Init(ObjectGroup _ui)
    {
        UI = _ui;
        _canvas = UI.gameObject.GetComponent<Canvas>();
        GraphDrop = UI.Get<GameObject>("IconGraph");
        GraphName = UI.Get<Text>("detail");
        GraphName.text = "";
        _text = UI.Get<GameObject>("Text");
        _info = new P_WorldItemDrops();

        EventCenter.Instance.Push.AddListener((opcode, data) =>
        {
            if (opcode == OpcodePush.ITEM_DROPS)
            {
                JDDebug.Dump(data, "ItemDrop");
                var oo = JsonMapper.ToObject<Dictionary<string, object>>(data);
                _info.mid = Convert.ToInt32(oo["mid"]);
                _info.items = oo["items"].ToString();
                
                DataCheck();
            } 
        });

        EventCenter.Instance.MailDelete.AddListener((m) =>
        {
            CheckMailExist();
        });
        EventCenter.Instance.DelAllMail.AddListener((m, n) =>
        {
            CheckMailExist();
        });

        UI.Get<Button>("IconGraph").onClick.AddListener(() =>
        {
            // The flag set in DataCheck picks the target: a reward pirate drop routes to
            // RewardPirateInfo with the saved mid, and anything else looks up the mail by
            // _showMid.
            if (_isExposeRewardPirate)
            {
                Singleton<RewardPirateInfo>.Instance.RefreshAndJumpTo(_midToRewardPirate,null);
                Hide();
            }
            else
            {
                var mail = Uinfo.Instance.Mail.FindMailByMid(_showMid, true);
                if (mail != null)
                {
                    DialogManager.Show<_D_Top_Email>().OnShow(mail);
                }
                Hide();
            }
        });
        UI.gameObject.SetActive(false);
    }

    /// <summary>
    /// 检查邮件是否存在
    /// </summary>
    void CheckMailExist()
    {
        if (_isShowing)
        {
            var mail = Singleton<MailInfo>.Instance.FindMailByMid(_showMid, true);
            if (mail == null)//若邮件被删除
            {
                Hide();
            }
        }
    }

    void CleanContent()
    {
        for (var i = 0; i < content.Length; i++)
        {
            content[i] = "";
        }
    }

    public void SetData(P_WorldItemDrops data)
    {
        _info = data;
        DataCheck();
    }

    bool _isExposeRewardPirate = false;
    int _midToRewardPirate;
    int _2108JumpId;

    public void DataCheck()
    {
        // The reward pirate flag stays set from an earlier drop until Hide clears it, so the
        // default text position is restored only when no such popup is pending.
        if (!_isExposeRewardPirate)
        {
            GraphName.rectTransform.anchoredPosition = new Vector2(0, -76);
        }
        if (_info.items != null)
        {
            _text.SetActive(!_isExposeRewardPirate);
            int index = 0;
            _info.itemContent = GlobalUtils.ParseItem(_info.items);
            // Clearing first matters because RefreshUI skips empty strings; lines left over from
            // the previous drop would otherwise be shown again.
            CleanContent();
            foreach (var item in _info.itemContent)
            {
                if (index >= content.Length)
                {
                    break;
                }
                // Items that match none of the four branches are skipped without using a slot, so
                // only ids 2001 to 2506, 801 and the two enum cases produce lines.
                if (item.Id >= 2001 && item.Id <= 2506)
                {
                    int quality = Cfg.Item.GetItemQua(item.Id);
                    content[index] = string.Format(Lang.Get("掉落：<Color=#{0}>{1}x{2}</Color>"),
                                     Cfg.Item.GetItemQuaColor_FF(quality),
                                     Cfg.Item.GetItemName(item.Id), item.count);
                    index++;
                }
                else if (item.Id == 801)
                {
                    content[index] = string.Format(Lang.Get("触发：<Color=#{0}>{1}</Color>"),
                                    "00FF33FF",
                                    Cfg.Item.GetItemName(item.Id));
                    index++;
                }
                else if (item.Id == (int)ItemDrop_801_809.RewardPirateComing)
                {
                    _isExposeRewardPirate = true;
                    _text.SetActive(false);

                    // An extra of 1 or less picks the first-exposure wording, and higher values
                    // pick the continued-pursuit wording; both name the pirate found by item.Num.
                    var exposeStatus = item.extra <= 1 ? string.Format(Lang.Get("海盗击破，{0}航迹已暴露，点击<Color=#00FF33FF>[前往追击]</Color>", Singleton<RewardPirateInfo>.Instance.GetRewardPirateName(item.Num))) 
                        : string.Format(Lang.Get("{0}航迹连续显现,点击进行<Color=#00FF33FF>[持续追击]</Color>", Singleton<RewardPirateInfo>.Instance.GetRewardPirateName(item.Num)));
                    GraphName.rectTransform.anchoredPosition = new Vector2(0, -36);

                    content[index] = exposeStatus;
                    index++;
                    // Saved apart from _showMid so the click handler can reach the reward pirate
                    // by this mail id.
                    _midToRewardPirate = _info.mid;
                }
                else if (item.id == (int)ItemDrop_801_809.FanAttackTrace)
                {
                    _text.SetActive(false);
                    _2108JumpId = item.extra2;

                    var exposeStatus = Lang.Get("海盗击破，{0}航迹已暴露，点击<Color=#00FF33FF>[前往追击]</Color>",
                        item.count == 819 ? 
                        Lang.Get("机仆主脑舰队"):Lang.Get("机仆主力舰队"));

                    content[index] = exposeStatus;
                    index++;
                }
            }

            if (index > 0)
            {
                _showMid = _info.mid;
                RefreshUI();
            }
        }
    }

    void RefreshUI()
    {
        GraphName.text = "";
        for (var i = 0; i < content.Length; i++)
        {
            if (content[i] != "")
            {
                GraphName.text += string.Format("{0}\n", content[i]);
            }
        }
        Vector2 size;
        if (_isExposeRewardPirate)
        {
            // The reward pirate layout uses 40 less padding, matching the text moved up from -76
            // to -36; text 60 high gives a 98-high box instead of 138.
            size = new Vector2(400, 38 + GraphName.preferredHeight);
        }
        else
        {
            size = new Vector2(400, 78 + GraphName.preferredHeight);
        }
        GraphDrop.GetComponent<RectTransform>().sizeDelta = size;

        var image = GraphDrop.GetComponent<Image>();
        // Killing the old tween restarts the 10-second timer, so a new drop arriving while the
        // popup is shown is not hidden early by the previous fade's completion.
        image.DOKill(false);
        image.DOFade(1.0f, 10f).OnComplete(() =>
        {
            Hide();
        });
        UI.gameObject.SetActive(true);
        _isShowing = true;

        _canvas.overrideSorting = true;
        _canvas.sortingOrder = _MainMenu.Instance.GetSortingOrder() + 3;
    }

    public void Hide()
    {
        _isExposeRewardPirate = false;
        _isShowing = false;
        UI.gameObject.SetActive(false);
        GraphName.text = "";
    }
}

public class P_WorldItemDrops
{
    public int mid;
    public string items;
    public P_Item[] itemContent;
}
