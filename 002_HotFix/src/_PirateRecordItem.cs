/*
 * Renders one pirate attack record: a success or failure title with the pirate level, troops lost
 * and energy spent, and up to six reward icons. A button fetches the full report for the record's
 * report id and opens it in the mail dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _PirateRecordItem : ListItem
{
    private List<_RewardItemBox> _itemList;
    private Button _btnDetail;
    private Text _textTitle;
    private Text _textCost;
    private int _reportId;

    #region 框架方法

    public override void OnCreate()
    {
        {
            //组件
            _itemList = new List<_RewardItemBox>
            {
                new _RewardItemBox(transform.Find("Reward/Icon1")),
                new _RewardItemBox(transform.Find("Reward/Icon2")),
                new _RewardItemBox(transform.Find("Reward/Icon3")),
                new _RewardItemBox(transform.Find("Reward/Icon4")),
                new _RewardItemBox(transform.Find("Reward/Icon5")),
                new _RewardItemBox(transform.Find("Reward/Icon6")),
            };

            _btnDetail = transform.Find<Button>("BtnDetail");
            _textTitle = transform.Find<JDText>("TextTitle");
            _textCost = transform.Find<JDText>("TextCost");
        }

        _btnDetail.onClick.AddListener(delegate
        {
            var info = Singleton<WorldCompassInfo>.Instance;
            // The report is fetched on each click, and the dialog opens only inside the callback.
            info.GetRecordDetail(_reportId, delegate(P_MailDetail data)
            {
                DialogManager.Show<_D_Top_Email>().OnShowByDetail(data);
            });
        });
    }

    #endregion


    #region 交互

    public void Refresh(P_PirateRecord info)
    {
        // Stored for the detail button, which reads it when clicked, so it always uses the record
        // shown last.
        _reportId = info.report_id;

        // Any positive win value counts as success; zero or below counts as failure.
        if (info.win > 0)
        {
            _textTitle.text = Lang.Get("攻打 [Lv.{0}海盗]成功", info.lv);
            _textTitle.color = _colorSuccess;
        }
        else
        {
            _textTitle.text = Lang.Get("攻打 [Lv.{0}海盗]失败", info.lv);
            _textTitle.color = _colorFailed;
        }

        _textCost.text = Lang.Get("损失兵力：{0} 消耗能源：{1}", GLobal.NumFormat(info.atk_loss_hp),
            GLobal.NumFormat(info.cost_energy));

        // Rewards fill the six boxes in order, and boxes past the parsed count are set to id 0 and
        // count 0. E.g. two parsed items fill boxes 1 and 2 and clear boxes 3 to 6. Rewards beyond
        // six are not shown.
        var itemList = GlobalUtils.ParseItem(info.get_item);
        for (var i = 0; i < _itemList.Count; i++)
        {
            if (itemList.Length > i)
            {
                var item = itemList[i];
                _itemList[i].SetItem(item.id, item.count);
            }
            else
            {
                _itemList[i].SetItem(0, 0);
            }
        }
    }

    #endregion

    /// <summary>
    /// Fixed title tints for won and lost attacks.
    /// </summary>
    readonly Color _colorSuccess = new Color(1, 0.8f, 1);
    readonly Color _colorFailed = new Color(1, 0.8f, 0.4f);
}
