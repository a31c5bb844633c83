/*
 * Builds a tooltip that lists attribute bonuses for each ship type. The outer dictionary key is a
 * ship type, where key 0 holds bonuses shared across types. OnShow resets the scroll position and
 * builds one row for each type from 1 to 5, merging that type's own bonuses with the matching
 * shared ones. It then grows the scroll view to fit the rows and places the tip below the anchor
 * point.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System.Linq;

public class _D_Tips_AgendaAttriValue : TipDialog
{
    private RectTransform _TipTransform;
    private ListView _listView;


    protected override void InitRef()
    {
        _TipTransform = transform.Find<RectTransform>("Scroll View");
        _listView = ListView.Create<_AgendaAddValueItem>(_TipTransform);
    }
    public void OnShow(
        Dictionary<int, Dictionary<int, P_DepartAddAttribute>> addValues,
        Vector3 itemPos, Camera camera = null)
    {
        // The scroll is reset to the top so a reopened tip does not keep its previous scroll
        // offset.
        _listView.ScrollRect.verticalNormalizedPosition = 1;

        //1、战船效果buff
        int addItemCount = AddBuffItems(addValues);

        //2、改变大小
        SetSize(addItemCount);

        //3、位置
        SetTipPos(itemPos, _TipTransform, Direction.Down, new Vector2(0,-250), camera);
    }

    //加buff
    private int AddBuffItems(Dictionary<int, Dictionary<int, P_DepartAddAttribute>> addValues)
    {
        int addItemCount = 0;//加buff的行数，每个舰种行、通用加成行数

        _listView.Clear();

        //根据shipType分类，
        int[] shipTypes = new int[] { 1, 2, 3, 4, 5 };//类型
        // A row is added for all five types, even when a type has no bonuses; such a row shows an
        // empty text block.
        for (int si = 0; si < shipTypes.Length; si++)
        {
            int shipType = shipTypes[si];

            //buffList 舰种加成 + 通用加成
            List<P_DepartAddAttribute> buffList = new List<P_DepartAddAttribute>();

            //大类舰种buff
            if (addValues.ContainsKey(shipType))
            {
                Dictionary<int, P_DepartAddAttribute> pAttrDic = addValues[shipType];
                // A type's own bonuses are listed before the shared ones that follow.
                buffList.AddRange(pAttrDic.Values);
            }

            //大类通用buff
            if (addValues.ContainsKey(0))
            {
                Dictionary<int, P_DepartAddAttribute> pAttrDic = addValues[0];
                List<P_DepartAddAttribute> k0List = pAttrDic.Values.ToList();
                for (int i = 0; i < k0List.Count; i++)
                {
                    P_DepartAddAttribute pAttr = k0List[i];
                    // Shared BuffIds 1 to 4 each belong to certain types, and types 3 and 4 both
                    // take BuffId 3. Example: a shared entry with BuffId 3 appears in both the
                    // type 3 row and the type 4 row.
                    switch (shipType)
                    {
                        case 1://驱逐通用
                            if (pAttr.BuffId == 1) buffList.Add(pAttr);
                            break;
                        case 2://巡洋通用
                            if (pAttr.BuffId == 2) buffList.Add(pAttr);
                            break;
                        case 3://战列通用
                        case 4://轻航通用
                            if (pAttr.BuffId == 3) buffList.Add(pAttr);
                            break;
                        case 5://航母通用
                            if (pAttr.BuffId == 4) buffList.Add(pAttr);
                            break;
                    }


                    //6-10 所有舰种通用
                    switch (pAttr.BuffId)
                    {
                        case 6:
                        case 7:
                        case 8:
                        case 9:
                        case 10:
                            buffList.Add(pAttr);
                            break;
                    }
                }
            }

            _listView.AddItem<_AgendaAddValueItem>().Refresh(shipType, buffList);

            addItemCount++;
        }

        return addItemCount;
    }

    /// <summary>
    /// These are the base size of the tip and the extra height added for each row.
    /// </summary>
    readonly Vector2 _originContentSize = new Vector2(320f, 94f);
    readonly float _addHeightPerLine = 201;
    private void SetSize(int addItemCount)
    {
        // With AddBuffItems as written the count is always 5, giving a height of 94 + 5 × 201 =
        // 1099 at a width of 320. A count of 0 would leave the size unchanged.
        if (addItemCount > 0)
        {
            //加最后一个模块+大小
            float height = _originContentSize.y + addItemCount * (_addHeightPerLine);
            _TipTransform.sizeDelta = new Vector2(_originContentSize.x, height);
        }
    }
}

public class _AgendaAddValueItem : ListItem
{
    private Image _iconTitle;
    private JDText _textTitle;
    private JDText _textAddType;
    private JDText _textAddValue;

    public override void OnCreate()
    {
        _iconTitle = transform.Find<Image>("sTitle/Icon");
        _textTitle = transform.Find<JDText>("sTitle/TextTitle");
        _textAddType = transform.Find<JDText>("Text/TextType");
        _textAddValue = transform.Find<JDText>("Text/TextValue");
    }
    /// <summary>
    /// Names and values are built as two parallel columns, with newlines only between entries, so
    /// line n of each column refers to the same bonus.
    /// </summary>
    public void Refresh(int shipType, List<P_DepartAddAttribute> buffList)
    {
        // The row is reactivated here, since Hide may have switched it off.
        gameObject.SetActive(true);

        _iconTitle.sprite = Cfg.Ship.GetShipTypeNewIcon(shipType);
        _textTitle.text = Cfg.Ship.GetShipTypeNameByType(shipType);

        _textAddType.text = string.Empty;
        _textAddValue.text = string.Empty;

        for (int i = 0; i < buffList.Count; i++)
        {
            int buffId = buffList[i].BuffId;
            int value = buffList[i].Value;

            _textAddType.text += Cfg.StrategyWeapon.GetBuffName(buffId);
            // BuffIds 9 and 10 are shown as percentages, and all others as flat values.
            _textAddValue.text += (buffId == 9 || buffId == 10) ? Lang.Get("+{0}%", value) : Lang.Get("+{0}", value);

            if (i + 1 < buffList.Count)
            {
                _textAddType.text += '\n';
                _textAddValue.text += '\n';
            }

        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
