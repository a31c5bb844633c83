/*
 * Runs a small dialog for buying wreckage in a chosen quantity at a fixed unit price. OnCreate
 * locates the UI widgets and wires the buttons once. OnShow must then be called with the current
 * and required totals before the buttons are used. The plus and minus buttons keep the count
 * within 1 and the amount still missing. Each press refreshes the count, price and progress texts.
 * The buy button checks affordability against the displayed price and hands the count to
 * WreckageInfo, which closes the dialog when done.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;

//购买残骸数量
public class _D_BuyWreckageItem : Dialog
{
    private Button _closeBtn;
    private Text _descText;
    private Button _reduceBtn;
    private Button _addBtn;
    private Button _reduce10Btn;
    private Button _add10Btn;
    private Text _numText;
    private Text _priceText;
    private Button _buyBtn;

    private Text _proText;
    /// <summary>
    /// Quantity currently selected; OnShow resets it to _minCount and every button handler rewrites
    /// it.
    /// </summary>
    private int _count;
    private const int _unitPrice = 50;
    /// <summary>
    /// Remaining amount still needed (need minus sum), used as the upper clamp by the add buttons.
    /// </summary>
    private int _maxCount;
    private int _minCount;
    private int _sum;
    private int _need;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _closeBtn = transform.Find<Button>("CloseButton");
        _descText = transform.Find<Text>("Main/IconInf/TextDesc");
        _addBtn = transform.Find<Button>("Main/ButtonNub/ButtonA1");
        _reduceBtn = transform.Find<Button>("Main/ButtonNub/ButtonR1");
        _add10Btn = transform.Find<Button>("Main/ButtonNub/ButtonA10");
        _reduce10Btn = transform.Find<Button>("Main/ButtonNub/ButtonR10");

        _numText = transform.Find<Text>("Main/ButtonNub/TextUseCount");
        _priceText = transform.Find<Text>("Main/Button/PriceText");
        _buyBtn = transform.Find<Button>("Main/Button");
        //当前拥有数
        _proText = transform.Find<Text>("Main/TextPro");
    }

    private void InitListener()
    {
        _buyBtn.onClick.SetListener(() =>
        {
            // The price is read back from the label, so it always matches the last value the
            // handlers or OnShow wrote (count × 50).
            var totalPrice = int.Parse(_priceText.text);
            if (!ItemHelper.IsCountEnough(10, totalPrice))
            {
                return;
            }

            Singleton<WreckageInfo>.Instance.BuyWreckage(_count, Close);
        });

        _addBtn.onClick.SetListener(() =>
        {
            // Example: with sum 3 and need 10, _maxCount is 7; pressing +1 at count 7 stays 7, and
            // the price stays 350.
            _count = Math.Min(_count + 1, _maxCount);
            _numText.text = _count.ToString();

            _priceText.text = (_count * _unitPrice).ToString();

            _proText.text = string.Format(Lang.Get("积累进度") + "{0}/{1}", _sum + _count, _need);
        });
        _add10Btn.onClick.SetListener(() =>
        {
            _count = Math.Min(_count + 10, _maxCount);
            _numText.text = _count.ToString();

            _priceText.text = (_count * _unitPrice).ToString();
            _proText.text = string.Format(Lang.Get("积累进度") + "{0}/{1}", _sum + _count, _need);
        });
        _reduceBtn.onClick.SetListener(() =>
        {
            // The lower clamp is 1, so the minus buttons can never select zero.
            _count = Math.Max(_count - 1, 1);
            _numText.text = _count.ToString();
            _priceText.text = (_count * _unitPrice).ToString();
            _proText.text = string.Format(Lang.Get("积累进度") + "{0}/{1}", _sum + _count, _need);
        });
        _reduce10Btn.onClick.SetListener(() =>
        {
            _count = Math.Max(_count - 10, 1);
            _numText.text = _count.ToString();
            _priceText.text = (_count * _unitPrice).ToString();
            _proText.text = string.Format(Lang.Get("积累进度") + "{0}/{1}", _sum + _count, _need);
        });
        _closeBtn.onClick.AddListener(Close);
    }


    private void InitData()
    {
        _minCount = 1;
    }

    protected override void OnCreate()
    {
        // InitRef must run before InitListener, since the listeners are attached to the buttons
        // InitRef finds.
        InitData();
        InitRef();
        InitListener();
    }

    public void OnShow(int sumCount, int needCount)
    {
        // Example: OnShow(3, 10) gives _maxCount 7, count 1, price 50 and progress 4/10; the
        // progress shows the total as if the selected count were already bought.
        _maxCount = needCount - sumCount;
        _sum = sumCount;
        _need = needCount;
        _count = _minCount;
        _numText.text = _count.ToString();
        _priceText.text = (_count * _unitPrice).ToString();
        _descText.text = Lang.Get("战舰残骸可用于解锁死星建筑");
        _proText.text = string.Format(Lang.Get("积累进度") + ": {0}/{1}", _sum + _minCount, _need);
    }
}
