/*
 * Runs the help dialog, with the player's own queue requests on top, other players' open requests
 * below and a daily help score bar. OnShow loads the score and refreshes all three parts.
 * EventCenter events refresh each list, reload the data at server hour 0 and close the dialog when
 * the player is out of a league. Sending help, from the help-all button or a StateHelpItem row,
 * ends in PlayHelpScoreAnimation, which hands RefreshScore to the particle animation so the bar
 * moves to the new score.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;

public class _D_StateHelp : Dialog
{
    RectTransform _main;
    RectTransform _myInf;
    RectTransform _otherInf;
    RectTransform _content;

    Text _txtHelpScore;
    Slider _sldHelp;
    int _helpScore;
    Button _btnStore;

    Text _name;
    ListView _myList;
    ListReuse<StateHelpItem> _otherList;
    Button _helpAllBtn;
    /// <summary>
    /// It is static so the static RefreshIndexInfo can index it; InitRef replaces it with a new
    /// empty list.
    /// </summary>
    static List<P_StateHelpInfo> _otherInfos;

    /// <summary>
    /// Set in OnCreate and static, so it refers to the most recently created instance.
    /// </summary>
    public static _D_StateHelp _instance;

    /// <summary>
    /// Base daily score cap; RefreshScore adds the BuffInfo bonus.
    /// </summary>
    readonly int _dayLimit = 2000;

    GameObject _imgEndPos;
    GameObject _myListTip;
    GameObject _otherListTip;
    JDText _txtMyListTip;
    JDText _txtOtherListTip;

    Sprite _aniSpr; 

    protected override void InitRef()
    {
        if(!GlobalUtils._blockHelp.Contains(37)){
            helpType = HelpType.StateHelp;  //设置help按钮
        }
        _main = cuh.Get<RectTransform>("Main");
        _myInf = cuh.Get<RectTransform>("MyInf");
        _otherInf = cuh.Get<RectTransform>("OtherInf");
        _content = cuh.Get<RectTransform>("MyInfoContent");

        _btnStore = transform.Find<Button>("CloseBtn/ButtonStore");

        _name = cuh.Get<Text>("titleName");
        _otherList = ListReuse<StateHelpItem>.Create(cuh.Get<Transform>("OtherInf"), RefreshIndexInfo);
        _myList = ListView.Create<MyStateHelpItem>(cuh.Get<Transform>("InfList"));
        _helpAllBtn = cuh.Get<Button>("HelpAllBtn");
        _otherInfos = new List<P_StateHelpInfo>();
        _txtHelpScore = transform.Find<JDText>("Honor/Slider/Text");
        _sldHelp = transform.Find<Slider>("Honor/Slider");
        _imgEndPos = transform.Find("Honor/Image").gameObject;

        _myListTip = transform.Find<GameObject>("Main/MyInf/Text_tip");
        _otherListTip = transform.Find<GameObject>("Main/OtherInf/Obj_none");
        _txtMyListTip = transform.Find<JDText>("Main/MyInf/Text_tip");
        _txtOtherListTip = transform.Find<JDText>("Main/OtherInf/Obj_none/Text_tip");
        _txtMyListTip.text = Lang.Get("当前没有可以申请帮助的操作");
        _txtOtherListTip.text = Lang.Get("当前没有需要帮助的盟友");

        _aniSpr = JDResources.Load<Sprite>("Icon/icon_344");
    }

    private static void RefreshIndexInfo(ListItem item, int index)
    {
        var s = (StateHelpItem)item;
        s.Refresh(_otherInfos[index]);
    }

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void OnCreate()
    {
        _instance = this;  //给AudioManager调用
        _helpAllBtn.onClick.AddListener(() =>
        {
            // The check counts every entry in DicOtherInfo, including full ones that
            // RefreshOtherInfo leaves out of the list.
            if (Singleton<StateHelpInfo>.Instance.DicOtherInfo.Count > 0)
            {
                Singleton<StateHelpInfo>.Instance.GiveAllStateHelp((int score) =>
                {
                    AudioManager.Instace.PlaySound(AudioType.Ui, 140, 1.0F);
                    MessageManager.Show(Lang.Get("帮助成功!"));
                    int showParticleNum = Mathf.CeilToInt(score / 20f);
                    // This is twice the per-row particle count: a score of 50 gives 3, so 6
                    // particles fly here.
                    PlayHelpScoreAnimation(_helpAllBtn.transform.position, showParticleNum*2, 70);
                });
            }
            else
            {
                AudioManager.Instace.PlaySound(AudioType.Ui, 9, 1.0F);
                MessageManager.Show(Lang.Get("暂无帮助信息!"));
            }
        });

        _btnStore.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Mall>().OnShow(_D_Mall.Id_StateShop);
        });

        EventCenter.Instance.RefreshStateHelpOtherInfo.AddListener(RefreshOtherInfo);

        EventCenter.Instance.RefreshStateHelpMyInfo.AddListener(RefreshMyInfo);
        EventCenter.Instance.ServerRefreshHour.AddListener((Action<int>)((int hour) =>
        {
            // At server hour 0 the help data is reloaded, and the dialog is rebuilt if it is still
            // visible.
            if (hour == 0)
            {
                Singleton<StateHelpInfo>.Instance.Refresh(() =>
                {
                    if (IsShowing)
                    {
                        OnShow();
                    }
                });
            }
        }));

        EventCenter.Instance.CloseAllLeagueDialog.AddListener(() =>
        {
            if (!IsShowing)
            {
                return;
            }
            if (!Singleton<LeagueInfo>.Instance.IsInLeague())
            {
                Close();
            }
        });
    }

    //点击帮助按钮后的效果
    //fromWorlPos是按钮的世界坐标（让头像从按钮开始散开），目标位置在里面直接获得。
    public void PlayHelpScoreAnimation(Vector3 fromWorlPos, int count, float speed)
    {
        // Without a dialog camera nothing plays, and RefreshScore is not reached through this
        // call.
        if (DialogManager.GetDialogCamera() != null)
        {
            Vector3 fromScreenPos = DialogManager.GetDialogCamera().WorldToScreenPoint(fromWorlPos);
            Vector3 toScreenPos = DialogManager.GetDialogCamera().WorldToScreenPoint(_imgEndPos.transform.position);
            // Both ends are converted to screen points, so the particles fly from the clicked
            // button to the score icon; RefreshScore is passed as the animation's callback.
            MessageManager.DoAnimInBatches2(_aniSpr, fromScreenPos, toScreenPos, new Vector2(48, 48), count, speed, RefreshScore);
        }
    }

    public void OnShow()
    {
        _name.text = Lang.Get("{0}的队列帮助进度", Uinfo.Instance.Player.Info.uname);
        // Starting _helpScore at the current score makes RefreshScore's tween run from the score
        // to itself, so opening the dialog shows the bar without animating.
        _helpScore = Singleton<StateHelpInfo>.Instance.GetDailyScore();

        RefreshMyInfo();
        RefreshOtherInfo();
        RefreshScore();
    }

    void RefreshMyInfo()
    {
        // Event listeners can call this at any time, so it does nothing unless the dialog is
        // shown.
        if (!DialogManager.IsDialogShown<_D_StateHelp>())
        {
            return;
        }
        _myList.Clear();
        // The outer loop groups rows by baseType in the order 0, 1, 2, 3; entries with any other
        // baseType get no row.
        for (int index = 0; index < 4; index++)
        {
            foreach (var item in Singleton<StateHelpInfo>.Instance.DicMyInfo)
            {
                if (item.Value.baseType == index)
                {
                    _myList.AddItem<MyStateHelpItem>().Refresh(item.Value);
                }
            }
        }

        _myListTip.SetActive(_myList._listItems.Count == 0);

        // The content size is read a frame later, once the new rows have been laid out. Both
        // branches keep the two panels' heights summing to the main height minus 140; for example,
        // content 250 gives MyInf 330 and OtherInf the main height minus 470.
        PerformInNextFrame(() =>
        {
            if (_content.sizeDelta.y < 190)
            {
                _myInf.sizeDelta = new Vector2(_myInf.sizeDelta.x, 260);
                _otherInf.sizeDelta = new Vector2(_otherInf.sizeDelta.x, _main.rect.height - 400);
            }
            else
            {
                _myInf.sizeDelta = new Vector2(_myInf.sizeDelta.x, _content.sizeDelta.y+70+10);
                _otherInf.sizeDelta = new Vector2(
                _otherInf.sizeDelta.x,
                _main.rect.height - 400 - (_content.sizeDelta.y + 70 + 10 - 260)
                );
            }
        });
    }

    void RefreshOtherInfo()
    {
        if (!DialogManager.IsDialogShown<_D_StateHelp>())
        {
            return;
        }

        _otherInfos.Clear();
        foreach (var item in Singleton<StateHelpInfo>.Instance.DicOtherInfo)
        {
            // Requests already at max_count, such as 5 of 5, are left out.
            if (item.Value.help_count < item.Value.max_count)
            {
                _otherInfos.Add(item.Value);
            }
        }

        _otherList.SetBeginAndRefresh(_otherInfos.Count);
        _otherListTip.SetActive(_otherInfos.Count == 0);
    }

    void RefreshScore()
    {
        if (!IsShowing)
        {
            return;
        }
        int limit = _dayLimit + Singleton<BuffInfo>.Instance.GetStateHelpLimitAdd();
        int score = Singleton<StateHelpInfo>.Instance.GetDailyScore();
        _txtHelpScore.text = score + "/" + limit;
        // The text jumps straight to the new score while the slider tweens over 0.5 s. For
        // example, going from 100 to 160 with a limit of 2000 moves the slider from 0.05 to 0.08,
        // and _helpScore ends at 160 as the next tween's start.
        DOTween.To(() => _helpScore, x =>
        {
            _helpScore = x;
            _sldHelp.value = (float)x / limit;
        }, score, 0.5f).OnComplete(() =>
        {
            _helpScore = score;
        });
    }
}
