/*
 * Fills one particle-module display row (name, name colour, icon and attribute text) from a
 * P_ParticleM, after Awake has cached the three child widgets it writes to. The one-argument
 * Refresh gives a plain view built from a generic item description. The overload that takes a list
 * of attribute ids instead builds the attribute text line by line. It colours each attribute
 * missing from that list with the quality-4 colour text, so attributes that are new compared with
 * the list stand out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ParticleMReformItem : JDBehaviour
{
    private Text _particleMName;
    private Text _desc;
    private Image _particleMIcon;

    private P_ParticleM _info;

    public override void Awake()
    {
        _particleMName = transform.Find<Text>("Text_name");
        _desc = transform.Find<Text>("TextProperty");
        _particleMIcon = transform.Find<Image>("Img_icon");
    }

    /// <summary>
    /// 信息展示刷新数据
    /// </summary>
    /// <param name="info"></param>
    public void Refresh(P_ParticleM info)
    {
        _info = info;

        // Count is fixed at 1 and the module's own id goes in as extra, so the item's name and
        // quality are resolved for this module rather than only for its item id.
        ItemForShow item = ItemForShow.Create(itemid: _info.itemid, count: 1,extra:_info.id);
        _particleMName.text = item.GetName();

        //展示界面采用特定的icon
        _particleMIcon.sprite = ParticleMInfo.Instance.GetTransparentIcon(_info.id);
        _particleMName.color = _ColorConfig.GetQuaColor(item.GetQua());
        _desc.text = ParticleMInfo.Instance.GetAttrAllDesc(_info);

    }
    /// <summary>
    /// 仅被强化结算界面调用
    /// </summary>
    /// <param name="info"></param>
    /// <param name="oldSet"></param>
    public void Refresh(P_ParticleM info, List<int> oldSet)
    {
        _info = info;

        //背包中的名称有区分
        _particleMName.text = ParticleMInfo.Instance.GetParticleName(_info.itemid, _info);
        _particleMName.color = _ColorConfig.GetQuaColor(ParticleMInfo.Instance.GetQuaMById(_info.itemid));

        //背包icon仍然用目标icon，需要单独获取
        _particleMIcon.sprite = ParticleMInfo.Instance.GetTransparentIcon(_info);
        // Cleared first because the loop below only appends to the current text.
        _desc.text = string.Empty;
        var curAttrs = _info.Attr;
        for (int i = 0; i < curAttrs.Count; i++)
        {
            int attrId = curAttrs[i];
            // A null colour leaves an attribute the list already held in default styling; only ids
            // absent from oldSet get the quality-4 colour.
            string fontColor = oldSet.Contains(attrId) ? null : _ColorConfig.GetQuaColorText(4);
            _desc.text = _desc.text + ParticleMInfo.Instance.GetAttrDesc(_info, attrId, fontColor) + "\n";
            // SolveLine is run over the whole accumulated text on every pass, not only on the
            // newly added line.
            _desc.text = GlobalUtils.SolveLine(_desc.text);
        }
    }
}
