/*
 * Dialog for breaking down a blueprint item in batches. Show(id) caps the batch at the smaller of
 * the owned count and 10, sets the slider maximum, fills in the item details and resets the batch
 * to 1. The slider and the minus and plus buttons all write _useNum and then call
 * RefreshSliderAndDesc. That method syncs the slider and recomputes the total cost against the
 * owned count. The resolve button asks for confirmation and re-checks the cost. It then either
 * requests the breakdown or opens a jump dialog for the missing resource, and closes both windows
 * in either case.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_WorkshopGraph : Dialog
{
    private Text _textName;
    private Text _textDesc;

    private Image _itemIcon;
    private Image _quaImg;

    private Text _content1;
    private Text _content2;

    private Button _resolveBtn;

    private Slider _slider;
    private Text _countText;
    private Button _reduceBtn;
    private Button _addBtn;

    private int _oneUseMaxNum; // 一次最多使用图纸 数量
    private int _id;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _textName = transform.Find<Text>("Main/Text_name");
        _textDesc = transform.Find<Text>("Main/Text_desc");

        _itemIcon = transform.Find<Image>("Main/Icon/Img_icon");
        _quaImg = transform.Find<Image>("Main/Icon/Img_qua");

        _content1 = transform.Find<Text>("Main/Content1/TextContent");
        _content2 = transform.Find<Text>("Main/Content2/Text");

        _resolveBtn = transform.Find<Button>("Main/Button/Btn");

        _slider = transform.Find<Slider>("Main/UsePart/Slider");
        _countText = transform.Find<Text>("Main/UsePart/Image/Text");
        _reduceBtn = transform.Find<Button>("Main/UsePart/Btn_reduce");
        _addBtn = transform.Find<Button>("Main/UsePart/Btn_add");
        _slider.onValueChanged.AddListener(value =>
        {
            // Dragging is clamped into 1 to _oneUseMaxNum before the view refreshes.
            _useNum = Mathf.Clamp((int) value, 1, _oneUseMaxNum);
            RefreshSliderAndDesc();
        });
        _reduceBtn.onClick.AddListener(() =>
        {
            int sliderNum = Mathf.RoundToInt(_slider.value);
            // The minus button stops at 1; for example, a slider value of 1 stays at 1.
            _useNum = Mathf.Max(sliderNum - 1, 1);
            RefreshSliderAndDesc();
        });
        _addBtn.onClick.AddListener(() =>
        {
            int sliderNum = Mathf.RoundToInt(_slider.value);
            // The plus button stops at the cap; for example, a slider value of 10 with a cap of 10
            // stays at 10.
            _useNum = Mathf.Min(sliderNum + 1, _oneUseMaxNum);
            RefreshSliderAndDesc();
        });
    }

    private int _useNum = 1;
    private void RefreshSliderAndDesc()
    {
        // In Unity, setting the value fires onValueChanged only when it changes, so this re-enters
        // once with the same _useNum and then stops.
        _slider.value = _useNum;
        _countText.text = string.Format("<Color=#00ff00>{0}</Color>/{1}", _useNum, _oneUseMaxNum);
        var reward = Cfg.WorkShopResolve.GetCostById(_id);
        var ownedCount = Singleton<BagInfo>.Instance.GetItemCount(reward.id);
        // Total cost is the per-unit cost times the batch size; for example, 5 per unit times 3 is
        // 15, which shows red against 12 owned.
        var count = reward.count * _useNum;
        if (count <= ownedCount)// 够
        {
            _content2.text = Lang.Get("分解需要消耗：{0} {1}/<Color=#00ff00>{2}</Color>",
                Cfg.Item.GetItemName(reward.id), GLobal.NumFormat(count), GLobal.NumFormat(ownedCount));
        }
        else
        {
            _content2.text = Lang.Get("分解需要消耗：{0} {1}/<Color=#ff0000>{2}</Color>",
                Cfg.Item.GetItemName(reward.id), GLobal.NumFormat(count), GLobal.NumFormat(ownedCount));
        }
    }

    protected override void OnCreate()
    {
        _resolveBtn.onClick.SetListener(() =>
        {
            var alert = Alert.YesNo(Lang.Get("是否确认分解{0}x{1}?", Cfg.Item.GetItemName(_id), _useNum));
            alert.SetYesCallback(() =>
            {
                // The cost is checked again at confirm time because the bag may have changed since
                // the text was drawn.
                var reward = Cfg.WorkShopResolve.GetCostById(_id);
                var ownedCount = Singleton<BagInfo>.Instance.GetItemCount(reward.id);
                var count = reward.count * _useNum;
                if (count <= ownedCount)// 够
                {
                    Singleton<ResolveGraphInfo>.Instance.GetResolveGraph(_id, _useNum, () =>
                    {
                        AudioManager.Instace.PlaySound(AudioType.UI, 107, 1);
                    });
                }
                else
                {
                    DialogManager.Show<_D_JumpConfirm>().DoRes((ResType) reward.id, count);
                }
                
                // The dialog and the alert close whichever branch ran.
                Close();
                alert.Close();
            });
        });
    }

    public void Show(int id)
    {
        _id = id;
        // For example, 25 owned caps the batch at 10, and 4 owned caps it at 4.
        _oneUseMaxNum = Mathf.Min((int) Singleton<BagInfo>.Instance.GetItemCount(_id), 10);
        _slider.maxValue = _oneUseMaxNum;
        _itemIcon.sprite = Cfg.Item.GetItemIcon(id);
        _textName.text = Cfg.Item.GetItemName(id);
        int qua = Cfg.Item.GetItemQua(id);
        _textName.color = _ColorConfig.GetQuaColor(qua);
        _textDesc.text = Cfg.Item.GetItemDesc(id);
        _quaImg.color = _ColorConfig.GetQuaColorHSV(qua);
        _useNum = 1;
        RefreshSliderAndDesc();
        // Owning any ResType.Plan switches the text from the reward text to the increase text.
        if (Singleton<BagInfo>.Instance.GetItemCount((int)ResType.Plan) > 0)// 有图纸分解
        {
            _content1.text = Cfg.WorkShopResolve.GetIncreaseById(id);
        }
        else
        {
            _content1.text = Cfg.WorkShopResolve.GetRewardById(id);
        }
    }
}
