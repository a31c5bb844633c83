/*
 * Presents a completed mission with its rewards and a claim button. OnShow resets the dialog by
 * destroying old reward cells, hiding the effect and stopping pending coroutines. It then plays a
 * sound, builds one cell per parsed reward from a template, scales the root in and turns on the
 * effect after a short delay. Pressing the button sends the reward claim and closes the dialog at
 * once; the claim callback may later open the evaluation dialog after a delay. Delay and DoDelay
 * run callbacks through coroutines, which is why OnShow stops them before starting a new one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class _D_MissionAccomplished : Dialog
{
    private Button _btnGetReward;
    private Text _getReward;
    private Text _textMissionDesc;
    private Text _textTitle;
    private HorizontalLayoutGroup _grid;
    private GameObject _itemPref;
    private GameObject _effect;
    private Transform _root;
    private P_Mission _missionInfo;
    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _btnGetReward = this.FindButton("Main/ButtonGet");
        _getReward = this.Find<Text>("Main/ButtonGet/Text");
        _textMissionDesc = this.FindText("Main/Text/TextDesc");
        _textTitle = this.FindText("Main/Text_Title");
        _grid = this.Find<HorizontalLayoutGroup>("Main/ScrollRect/ViewPoint/ItemGrid");
        _itemPref = this.Find<Transform>("Main/ItemPref").gameObject;
        _effect = this.Find<Transform>("Main/PFB_D_MissionAccomplished_ani").gameObject;
        _root = this.Find<RectTransform>("Main");
    }

    public override bool NeedBlurBackground()
    {
        return false;
    }

    /// <summary>
    /// Returns true, so a close-all pass leaves this dialog open.
    /// </summary>
    public override bool SkipWhenCloseAll()
    {
        return true;
    }

    protected override void OnCreate()
    {
    }

    public void OnShow(P_Mission info)
    {
        _getReward.text = Lang.Get("领取奖励");
        _textTitle.text = Lang.Get("完成任务");
        Game.Instance.AudioManager.PlaySound(AudioType.GUI, 11);
        // Removes every reward cell left from a previous show before ReadReward adds the new ones.
        for (int i = _grid.transform.childCount - 1; i >= 0; i--)
        {
            GameObject.Destroy(_grid.transform.GetChild(i).gameObject);
        }

        _effect.SetActive(false);
        // Cancels any effect delay still pending from an earlier show, so it cannot fire against
        // the new content.
        StopAllCoroutines();
        _missionInfo = info;
        cfg_mission taskCfg = Cfg.Mission.GetData(info.tid);
        _textMissionDesc.text = Cfg.Mission.GetName(info.tid);
        ReadReward(taskCfg.reward);
        // The root starts at 40% scale and tweens to full size over 0.3 seconds, and the effect
        // turns on 0.1 seconds in.
        _root.localScale = Vector3.one * 0.4f;
        _root.DOScale(1.0f, 0.3f);
        Delay(0.1f, () => { _effect.SetActive(true); });
        SetRewardEffect(true);
        _btnGetReward.onClick.SetListener(() =>
        {
            // Close runs right after the claim request is sent, without waiting for the reply.
            Uinfo.Instance.Mission.GetReward(_missionInfo.tid, data =>
            {
                // The evaluation dialog opens 0.8 seconds after the reply, and only for mission
                // tid 671 on an overseas platform with evaluate_open equal to 1.
                if (_missionInfo.tid == 671 && PlatformWrap.IsOversea()
                    && MainContext.GetModule<ServerInfoOpen>().Info.evaluate_open == 1) // Oversea evaluate
                {
                    // evaluate
                    _Scheduler.Instance.PerformWithDelay(0.8f, () =>
                    {
                        DialogManager.Show<_D_Evaluate>().OnShow();
                    });
                }
            });
            Close();
        });
    }

    /// <summary>
    /// Waits the given number of seconds, then invokes the callback if it is not null.
    /// </summary>
    IEnumerator DoDelay(float delay, Action callback)
    {
        yield return new _WaitForSeconds(delay);
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Coroutines cannot run on an inactive object, so when the dialog is not active in the
    /// hierarchy the call is skipped and the callback never runs.
    /// </summary>
    private void Delay(float delay, Action callback)
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(DoDelay(delay, callback));
        }
    }

    /// <summary>
    /// A null or empty reward string yields no cells. Up to four rewards the grid pivots at its
    /// centre; five or more pivot it at the left edge, so 3 items stay centred while 6 items start
    /// from the left.
    /// </summary>
    private void ReadReward(string rewardStr)
    {
        P_Item2[] items = null;
        if (string.IsNullOrEmpty(rewardStr))
        {
            items = new P_Item2[0];
        }
        else
        {
            items = GlobalUtils.ParseItem4(rewardStr);
        }

        if (items.Length < 5)
        {
            _grid.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
        }
        else
        {
            _grid.GetComponent<RectTransform>().pivot = new Vector2(0.0f, 0.5f);
        }

        for (int i = 0; i < items.Length; i++)
        {
            GameObject go = GameObject.Instantiate(_itemPref, _grid.transform);
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            var img = go.transform.Find("Icon").GetComponent<Image>();
            var countText = go.transform.Find("CountText").GetComponent<Text>();
            var nameText = go.transform.Find("NameText").GetComponent<Text>();
            var qua = go.transform.Find("Qua").GetComponent<Image>();
            Transform trans = go.transform.Find<Transform>("Icon");

            // idx copies the loop index so that each cell's click shows its own item. A for-loop
            // variable is shared across iterations, so capturing i would leave every handler with
            // i equal to items.Length.
            int idx = i;
            trans.GetComponent<Button>().onClick.SetListener(() =>
            {
                ItemHelper.ShowTip(items[idx].id, items[idx].count, trans, items[idx].rate);
            });

            // The rate is passed along with id and count to both the display item and the tip.
            var item = ItemForShow.Create(items[i].id, items[i].count, items[i].rate);
            img.sprite = item.GetIcon();
            qua.color = _ColorConfig.GetQuaColorHSV(item.GetQua());
            countText.text = item.GetCountText();
            nameText.text = item.GetName();
            nameText.color = _ColorConfig.GetQuaColor(item.GetQua());
        }
    }
    
    /// <summary>
    /// Reuses the button effect found by its tag when one exists, otherwise creates a new one.
    /// Disabling only hides an existing effect.
    /// </summary>
    private void SetRewardEffect(bool enable)
    {
        RectBarBtnEffect rectBarBtnEffect = EffectManager.FindEffect<RectBarBtnEffect>(_btnGetReward.transform, IconTag.MissionRewardGetButton);
        if (enable)
        {
            if (rectBarBtnEffect != null)
            {
                rectBarBtnEffect.ShowEffect();
            }
            else
            {
                new RectBarBtnEffect(_btnGetReward.transform, 12, IconTag.MissionRewardGetButton);
            }
        }
        else
        {
            if (rectBarBtnEffect != null)
            {
                rectBarBtnEffect.HideEffect();
            }
        }
    }
}
