/*
 * Shows the matrix tab: three slot behaviours on Mid/Btn_01 to Btn_03, initialised with slot
 * numbers 1 to 3, and a text summarising the attributes of the equipped matrices. OnShow refreshes
 * the slots and the summary only while _D_FissionStation is shown. A matrix update event re-runs
 * OnShow, and an attribute-change event rebuilds just the summary.
 */
using System.Collections.Generic;
using System.Text;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;
using Spine;
using DG.Tweening;

public class _FissionStationMatrixTab : TabViewBase
{

    private Button _btnTip;
    private Text _textAttr;

    private List<_StationMatrixSlot> _slotList;

    public override void Awake()
    {
        _btnTip = transform.Find<Button>("Tip/ButtonTip");
        _textAttr = transform.Find<Text>("Mid/Image/TextAttr");

        _slotList = new List<_StationMatrixSlot>();
        _slotList.Add(transform.Find("Mid/Btn_01").gameObject.AddBehaviour<_StationMatrixSlot>());
        _slotList.Add(transform.Find("Mid/Btn_02").gameObject.AddBehaviour<_StationMatrixSlot>());
        _slotList.Add(transform.Find("Mid/Btn_03").gameObject.AddBehaviour<_StationMatrixSlot>());

        for (int i = 0; i < _slotList.Count; i++)
        {
            _slotList[i].Init(i + 1);
        }
    }
 
    public override void OnCreate()
    {
        EventCenter.Instance.FissionMatrixUpdate.AddListener(OnShow);
        EventCenter.Instance.FissionMatrixAttrChange.AddListener(RefreshAttrDesc);
        _btnTip.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Tips_HelpDesc>().OnShow(HelpType.FissionMatrix, _btnTip.transform.position,
                Direction.LeftDown, 323);
        });
    }

    public override void OnShow()
    {
        if (!DialogManager.IsDialogShown<_D_FissionStation>())
        {
            return;
        }
        RefreshSlot();
        RefreshAttrDesc();
    }

    private void RefreshSlot()
    {
        for (int i = 0; i < _slotList.Count; i++)
        {
            _slotList[i].Refresh();
        }
    }

    private StringBuilder _sb = new StringBuilder();

    private void RefreshAttrDesc()
    {
        // The reused builder is emptied before each rebuild.
        _sb.Length = 0;
        var matrixList = Singleton<StationMatrixInfo>.Instance.EquipedMatrix.Values.ToList();
        // Counts how many times each attribute id appears across the equipped matrices, repeats
        // included; for example, id 5 on two matrices becomes 5 → 2.
        var attrIdDict = new Dictionary<int, int>();
        for (var i = 0; i < matrixList.Count; i++)
        {
            var matrix = matrixList[i];
            for (var j = 0; j < matrix.Attr.Count; j++)
            {
                var attrId = matrix.Attr[j];
                if (!attrIdDict.ContainsKey(attrId))
                {
                    attrIdDict.Add(attrId, 1);
                }
                else
                {
                    attrIdDict[attrId]++;
                }
            }
        }

        foreach (var pair in attrIdDict)
        {
            // One description line per distinct id with its count. The text ends with a newline,
            // and it is empty when nothing is equipped.
            _sb.Append(Cfg.FissionMatrix.GetDesc(pair.Key, pair.Value));
            _sb.Append('\n');
        }
        _textAttr.text = _sb.ToString();
    }
}
