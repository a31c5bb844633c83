/*
 * Card showing an item's progress on a scale where 100000 means 100%, displayed as percentage text
 * and as an overlay whose height shrinks as progress grows. Refresh shows the starting progress,
 * and RiseProcess returns a tween that animates it up by addProgress. The icon button opens a tip:
 * a custom-build hint for ordinary items, or ship-display config text for ship-research cards.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ProgressCard : ListItem
{
    private Text _textName;
    private Text _textProcess;
    private Image _imgItem;
    private Image _process;
    private Image _imgLock;
    private Button _btn;
    private CardData _item;
    private float _width;

    public override void OnCreate()
    {
        _textName = transform.Find<Text>("Text_name");
        _textProcess = transform.Find<Text>("Text_process");
        _imgItem = transform.Find<Image>("Img_icon");
        _imgLock = transform.Find<Image>("Img_lock");
        _process = transform.Find<Image>("Img_process");
        _btn = transform.Find<Button>("Img_icon");

        // The width comes from the prefab and is reused for every resize, so only the height
        // changes.
        _width = _process.rectTransform.sizeDelta.x;
    }

    public void Refresh(CardData item)
    {
        _item = item;
        ItemForShow ifs = ItemForShow.Create(item.id, item.count);
        _textName.text = item.IsKrDraw ? Lang.Get("造舰研发") : ifs.GetName();
        _textName.color = _ColorConfig.GetQuaColor(ifs.GetQua());
        _textProcess.color = Color.white;
        _imgItem.sprite = ifs.GetIcon();
        // The lock starts visible, and only RiseProcess hides it.
        _imgLock.gameObject.SetActive(true);
        // With originProgress 12345, per is 1234, so the text reads 12.34% and the overlay is (1 -
        // 0.12345) * 170 ≈ 149 tall.
        int per = item.originProgress / 10;
        _textProcess.text = $"{(per / 100f):F2}%";
        _process.rectTransform.sizeDelta = new Vector2(_width, (1 - item.originProgress / 100000f) * 170);

        _btn.onClick.SetListener(() =>
        {
            if (item.IsKrDraw == false)
            {
                DialogManager.Show<_D_ItemTip>().OnShow($"{Lang.Get("{0}-定制进度", ifs.GetName())}", 
                    ifs.GetQua(), $"{Lang.Get("100%后即可通过<color=#FF8300FF>定制造舰</color>获得战舰{0}", ifs.GetName())}", _btn.transform.position);
                return;
            }
            var displayCfg = Cfg.ShipDisplay.GetShipDisplay(item.nextId);
            BaseType baseType = Cfg.ShipDisplay.GetBaseTypeById(item.nextId);
            // desc4 is chosen once combined progress reaches 70000 or when desc5 is empty.
            // Otherwise desc5 is used.
            bool enough = _item.addProgress + _item.originProgress >= 70000 || string.IsNullOrEmpty(displayCfg.desc5);
            string str = $"<color=#{displayCfg.desc2_color}>{displayCfg.desc2}</color>";

            // statedef ships format the text with begin_unlock_lv, and all other base types use
            // unlock_base_lv.
            if (baseType == BaseType.statedef)
            {
                DialogManager.Show<_D_ItemTip>().OnShow($"{Lang.Get("造舰研发进度")}",
                    ifs.GetQua(), $"{string.Format(enough ? displayCfg.desc4 : displayCfg.desc5, displayCfg.begin_unlock_lv, str)}", 
                    _btn.transform.position);
                return;
            }

            DialogManager.Show<_D_ItemTip>().OnShow($"{Lang.Get("造舰研发进度")}",
                ifs.GetQua(), $"{string.Format(enough ? displayCfg.desc4 : displayCfg.desc5, displayCfg.unlock_base_lv, str)}",
                _btn.transform.position);
        });
    }

    public override void OnRemoveFromList()
    {
        base.OnRemoveFromList();
    }

    /// <summary>
    /// Refresh must have bound _item first. The lock is hidden before the tween plays whenever the
    /// final progress reaches 100000.
    /// </summary>
    public Tween RiseProcess()
    {
        int pro = 0;
        if (_item.addProgress + _item.originProgress >= 100000)
        {
            _imgLock.gameObject.SetActive(false);
        }
        // x goes from 0 to addProgress over 0.5 seconds. Each step clamps origin + x to 100000 and
        // shows exactly "100%" there, otherwise two decimals.
        return DOTween.To(() => pro
        , x =>
        {
            int newtest = Mathf.Min(x + _item.originProgress, 100000);
            if (newtest == 100000)
            {
                _textProcess.text = "100%";
            }
            else
            {
                int per = newtest / 10;
                _textProcess.text = $"{(per / 100f):F2}%";
            }
            _process.rectTransform.sizeDelta = new Vector2(_width, (1 - newtest / 100000f) * 170);
        }, _item.addProgress, 0.5f);
    }
}
