/*
 * Renders one quality group of the ship collection as a four-column grid of _ShipCollectModel
 * cards, with the item's height fitted to the row count. A collection level bar is shown for
 * qualities 3 to 6. When a card in this group broadcasts ShipCollectAddPoint, touch on the dock
 * dialog is blocked and a light flies from the card to the bar. Touch is then unblocked and the
 * group is redrawn from the stored quality and list. The event handler only acts between OnShow
 * and OnRemoveFromList.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

public class _ShipCollectItem : ListItem
{
    // 场景节点
    private ListView _listView;
    private RectTransform _content;
    private RectTransform _view;
    private Slider _sliderCollectExp;
    private JDText _textCollectLv;
    private Button _btnHelpTips;
    private JDText _textCollectExp;
    private GameObject _flyEff;
    private Tween _flyEffTween;
    private List<cfg_battle_ship> _dataList;
    private int _qua;
    private bool _isShown;

    public override void OnCreate()
    {
        _view = transform.Find<RectTransform>("Scroll View/Viewport");
        _content = transform.Find<RectTransform>("Scroll View/Viewport/Content");
        var scrollView = transform.Find<Transform>("Scroll View");
        _listView = ListView.Create<_ShipCollectModel>(scrollView);

        _sliderCollectExp = transform.Find<Slider>("ExpSlider");
        _textCollectLv = transform.Find<JDText>("ExpSlider/Text/TextLv");
        _btnHelpTips = transform.Find<Button>("ExpSlider/Button");
        _textCollectExp = transform.Find<JDText>("ExpSlider/TextProcess");
        // The light effect lives under the _D_Dock dialog and is shared with it rather than
        // created here.
        _flyEff = DialogManager.GetInstanceOfDialog<_D_Dock>().transform.Find("PFB_FlyLight_Eff").gameObject;

        _btnHelpTips.onClick.AddListener(() =>
        {
            var pointInfo = ShipCollectInfo.Instance.GetCollectInfoByQua(_qua);
            DialogManager.Show<_D_Tips_ShipCollectBonus>().OnShow(pointInfo.qua, pointInfo.lv, _btnHelpTips.transform.position);
        });
        
        EventCenter.Instance.ShipCollectAddPoint.AddListener((shipId,modelItem) =>
        {
            // _isShown is true only after OnShow has run, which also ensures _dataList is set
            // before the loop reads it.
            if (!_isShown)
            {
                return;
            }

            var isInShowList = false;
            for (int i = 0; i < _dataList.Count; i++)
            {
                if (shipId == _dataList[i].ship_id)
                {
                    isInShowList = true;
                    break;
                }
            }

            if (!isInShowList)
            {
                return;
            }
            
            DialogManager.GetInstanceOfDialog<_D_Dock>().SetBlockTouch(true);
            
            ShowFlyEff(modelItem.transform.position, _sliderCollectExp.transform.position, () =>
            {
                // The dock may close during the 1.5 second flight, so it is fetched again and
                // checked before touch is unblocked.
                var dockDialog = DialogManager.GetInstanceOfDialog<_D_Dock>();
                //检查页面存在性
                if (dockDialog == null)
                {
                    return; 
                }
                
                dockDialog.SetBlockTouch(false);
                OnShow(_qua,_dataList);

            });
        });
    }

    public void OnShow(int qua, List<cfg_battle_ship> items)
    {
        _isShown = true;
        _dataList = items;
        _listView.Clear();
        for (int i = 0; i < items.Count; i++)
        {
            var info = items[i];
            var item = _listView.AddItem<_ShipCollectModel>();
            item.OnShow(info);
        }

        _qua = qua;
        // Other qualities have no collection level, so the bar is hidden.
        if(_qua >= 3 && _qua <= 6)
        {
            _sliderCollectExp.gameObject.SetActive(true);
            var lvInfo = ShipCollectInfo.Instance.GetCollectInfoByQua(qua);
            _sliderCollectExp.value = Cfg.ShipCollect.GetPointProcess(lvInfo.qua, lvInfo.lv, lvInfo.total_point);
            _textCollectLv.text = lvInfo.lv.ToString();
            _textCollectExp.text = Cfg.ShipCollect.GetPointProcessStr(lvInfo.qua, lvInfo.lv, lvInfo.total_point);
        }
        else
        {
            _sliderCollectExp.gameObject.SetActive(false);
        }

        // 调整大小
        var iCol = items.Count / 4 + (items.Count % 4 == 0 ? 0 : 1);
        // 简单粗暴的方式调整
        var grouplayout = _content.GetComponent<GridLayoutGroup>();
        // Three rows take three cell heights plus four spacing gaps, one above each row and one
        // below the last, plus the 48 extra.
        var lineHeight = iCol * grouplayout.cellSize.y + (iCol + 1) * grouplayout.spacing.y + 48; //最下方多一个48的空位
        var viewSize = _view.GetComponent<RectTransform>();
        viewSize.sizeDelta = new Vector2(viewSize.sizeDelta.x, lineHeight);
        var rootSize = transform.GetComponent<RectTransform>();
        rootSize.sizeDelta = new Vector2(rootSize.sizeDelta.x, lineHeight);
    }

    private void ShowFlyEff(Vector3 startPos, Vector3 endPos, System.Action onComplete)
    {
        // A flight still playing is killed first; its onComplete then does not run, and only the
        // new flight's callback fires.
        if (_flyEffTween != null && _flyEffTween.IsPlaying())
        {
            _flyEffTween.Kill();
            _flyEffTween = null;
        }
        
        _flyEff.transform.position = startPos;
        _flyEff.SetActive(true);

        float durtion = 1f;
        float pauseDuration = .5f;
        // One second of InQuart movement, then a half-second pause before the light hides and
        // onComplete runs.
        _flyEffTween = DOTween.Sequence()
            .Append(_flyEff.transform.DOMove(endPos, durtion).SetEase(Ease.InQuart))
            .AppendInterval(pauseDuration)
            .OnComplete(() =>
            {
                _flyEff.SetActive(false);
                _flyEffTween = null;
                onComplete?.Invoke();    
            });
    }

    public override void OnRemoveFromList()
    {
        // Makes the event handler ignore later broadcasts once the group has left the list.
        _isShown = false;
        if (_flyEffTween != null && _flyEffTween.IsPlaying())
        {
            _flyEffTween.Kill();
            _flyEffTween = null;
            _flyEff.SetActive(false);
        }
        
        _listView.Clear();
    }
}
