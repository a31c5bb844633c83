/*
 * A dialog for activating one agenda node. OnShow shows the node's target ship-type icon, its
 * description and its cost, with the player's current count colored by whether it covers the cost.
 * It also sets the activate button and the tips line from the node's status. A buffered
 * player-item event re-runs OnShow with the stored _nodeId, so the numbers follow bag changes
 * while the dialog is open. The activate button reads its cost from the node's active_item field
 * and sends the activation only when the helper reports enough items; the dialog closes in the
 * request's callback.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_AgendaNode : Dialog
{
    Image _iconType;
    JDText _textAttri;
    RectTransform _attriContent;

    Image _iconCost;
    JDText _textCost;

    Button _btnActive;
    JDText _textTips;

    private int _nodeId;

    public override bool IsFullScreen()
	{
		return false;
	}
	protected override void InitRef()
	{
		_iconType = transform.Find<Image>("Main/Icon/ImageType");
		_textAttri = transform.Find<JDText>("Main/Text/TextAttri");
        _attriContent = _textAttri.transform.parent.GetComponent<RectTransform>();
		
		_iconCost = transform.Find<Image>("Main/Btn/Icon/IconCost");
		_textCost = transform.Find<JDText>("Main/Btn/TextCost");
		_btnActive = transform.Find<Button>("Main/Btn/ButtonActive");
		_textTips = transform.Find<JDText>("Main/Btn/TextTips");
	}
	protected override void OnCreate()
    {
        // This redraws with the last node id; OnShow itself returns early while the dialog is
        // hidden.
        AddBufferedEvent(EventCenter.Instance.UpdatePlayerItem, delegate () { OnShow(_nodeId); });
        _btnActive.onClick.AddListener(() =>
        {
            var nodeData = Cfg.Department.GetNodeData(_nodeId);
            var costArr = GlobalUtils.ParseItem(nodeData.active_item);
            var cost = costArr[0];
            if (ItemHelper.IsCountEnoughWithFalseHandle(cost.id, cost.count))
            {
                Singleton<DepartmentInfo>.Instance.ActiveNode(_nodeId, delegate ()
                {
                    Close();
                });
            }
        });
    }
    public void OnShow(int nodeId)
    {
        // OnShow must be called after the dialog is showing, or nothing is set and _nodeId keeps
        // its old value.
        if (!IsShowing)
            return;
        _nodeId = nodeId;
        var info = Cfg.Department.GetNodeData(nodeId);
        int nodeStatus = Singleton<DepartmentInfo>.Instance.GetNodeStatus(info.dept_id, nodeId);
        // Cost is read as a pair of item id, then required count.
        int costItemId = info.Cost[0];
        int costCount = info.Cost[1];
        var cur = Singleton<BagInfo>.Instance.GetItemCount(costItemId);

        _iconType.sprite = Cfg.Ship.GetShipTypeNewIcon3(info.target_ship_type);
        _textAttri.text = info.desc;

        _iconCost.sprite = Cfg.Item.GetItemIcon(costItemId);
        // For example, holding 3 against a cost of 5 shows a red "3" followed by "/5"; holding 5
        // or more turns the number green.
        _textCost.text = $"<Color=#{(cur >= costCount ? "00FF33" : "ff0000")}>{cur}</Color>/{costCount}";
        // Only status 0 allows activation, and only a negative status shows the tips line.
        _btnActive.interactable = nodeStatus == 0;
        _textTips.gameObject.SetActive(nodeStatus < 0);

        // This resizes the text's parent to the text's preferred height plus 45, so long
        // descriptions fit inside it.
        _attriContent.sizeDelta = new Vector2(_attriContent.sizeDelta.x, _textAttri.preferredHeight + 45);
    }

    private StringBuilder _sb = new StringBuilder();
    /// <summary>
    /// Joins [buffId, value] pairs into one line each. Ids 9 and 10 get a percent format, so [9, 5]
    /// becomes the buff name followed by "+5%".
    /// </summary>
    private string BuffToString(List<int[]> buffList)
    {
        // The builder is a shared field, so it is cleared before each use.
        _sb.Length = 0;
        for (int i = 0; i < buffList.Count; i++)
        {
            var buffData = buffList[i];
            var buffId = buffData[0];
            var buffVal = buffData[1];
            _sb.Append($"{Cfg.StrategyWeapon.GetBuffName(buffId)} +{(buffId == 9 || buffId == 10 ? Lang.Get("{0}%", buffVal) : Lang.Get("{0}", buffVal))}");
            if (i + 1 < buffList.Count)
                _sb.Append("\n");
        }
        return _sb.ToString();
    }
}
