/*
 * Popup offering two matrix plan gift packs with fixed ids 70022 and 70023. InitRef caches each
 * card's icon, name, description, price and buy button. OnCreate binds each button to its id, and
 * OnShow fills both cards from the gift config. A purchase looks up the price, then asks for
 * confirmation while the prompt flag is on, or buys at once when it is off. In both paths the
 * BuyGift request goes out only if ItemHelper.IsCountEnough(10, price) passes.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 礼包购买弹窗
/// </summary>
public class _D_MatrixPlanBuy : Dialog
{
    private Image _icon1,_icon2;
    private Text _name1,_name2;
    private Text _desc1, _desc2;
    private Text _price1, _price2;
    private Button _btn1, _btn2;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _icon1 = transform.Find<Image>("Main/Content/01/Icon/Image");
        _icon2 = transform.Find<Image>("Main/Content/02/Icon/Image");
        _name1 = transform.Find<JDText>("Main/Content/01/NameText");
        _name2 = transform.Find<JDText>("Main/Content/02/NameText");
        _desc1 = transform.Find<JDText>("Main/Content/01/DescText");
        _desc2 = transform.Find<JDText>("Main/Content/02/DescText");

        _price1 = transform.Find<JDText>("Main/Content/01/Btn/Nub/PriceText");
        _price2 = transform.Find<JDText>("Main/Content/02/Btn/Nub/PriceText");

        _btn1 = transform.Find<Button>("Main/Content/01/Btn");
        _btn2 = transform.Find<Button>("Main/Content/02/Btn");
    }

    protected override void OnCreate()
    {
        _btn1.onClick.SetListener(() =>
        {
            OnClickBuy(70022);
        });
        _btn2.onClick.SetListener(() =>
        {
            OnClickBuy(70023);
        });
    }

    public void OnShow()
    {
        var gift1= Cfg.MatrixPlanGift.GetData(70022);
        var gift2 = Cfg.MatrixPlanGift.GetData(70023);

        // Items are built with count 1 only to get the icon sprite.
        var item1=new ItemForShow(gift1.id,1);
        var item2=new ItemForShow(gift2.id,1);
        _icon1.sprite = item1.GetIcon();
        _icon2.sprite = item2.GetIcon();

        _name1.text = gift1.name;
        _name2.text = gift2.name;
        _desc1.text = gift1.description;
        _desc2.text = gift2.description;

        _price1.text = gift1.need_gold.ToString();
        _price2.text = gift2.need_gold.ToString();

    }

    private void OnClickBuy(int id)
    {
       
        AudioManager.Instace.PlaySound(AudioType.UI, (int) UISoundEffect.Btn_Click00);
        var price = Cfg.MatrixPlanGift.GetData(id).need_gold;

        // ppid selects the prompt flag Uinfo keeps for this purchase; while it reads true, the
        // confirmation dialog is shown.
        int ppid=51;
        
        //是否弹窗最优先
        bool b = Uinfo.Instance.Prompt.GetValue(ppid);
        if (b)
        {
            _AlertYesNoWithPrompt dialog = _AlertWithPrompt.YesNo(
                string.Format(Lang.Get("确定花费{0}氪晶购买{1}×1吗？"), price, Cfg.Item.GetItemName(id)), price, b);
            // The checkbox choice is saved before the count check, so it is kept even when the
            // purchase does not go ahead. The dialog closes in both cases.
            dialog.SetYesCallbackWithPrompt(() =>
            {
                //如果勾选，则设置消息弹窗开关
                Uinfo.Instance.Prompt.SetPrompt(ppid, dialog.setPrompt);
                if (ItemHelper.IsCountEnough(10, price))
                {
                    dialog.Close();
                    Singleton<MatrixPlanInfo>.Instance.BuyGift(id);
                }
                else
                {
                    dialog.Close();
                }
            });

            // Returns, so the direct purchase below runs only when the prompt is off.
            return;
        }
        
        if (ItemHelper.IsCountEnough(10, price))
            Singleton<MatrixPlanInfo>.Instance.BuyGift(id);
    }
}
