/*
 * Shows another player's shared fleet in six fixed card slots, under a title built from that
 * player's name. InitRef binds the cards Cards/01 to Cards/06 and wires the close button. OnShow
 * then fills or hides each card.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_ShareFleetShow : Dialog
{
    private ShareFleetItem[] _slots;
    private Button _closeButton;
    private Text _nameText;

    protected override void InitRef()
    {    
        var basePath = "Main/Main/Cards/0";
        _slots = new []
        {
            transform.Find<Transform>(basePath + 1, true).gameObject.AddBehaviour<ShareFleetItem>(),
            transform.Find<Transform>(basePath + 2, true).gameObject.AddBehaviour<ShareFleetItem>(),
            transform.Find<Transform>(basePath + 3, true).gameObject.AddBehaviour<ShareFleetItem>(),
            transform.Find<Transform>(basePath + 4, true).gameObject.AddBehaviour<ShareFleetItem>(),
            transform.Find<Transform>(basePath + 5, true).gameObject.AddBehaviour<ShareFleetItem>(),
            transform.Find<Transform>(basePath + 6, true).gameObject.AddBehaviour<ShareFleetItem>()
        };

        _closeButton = transform.Find<Button>("Main/Button" , true);
        _nameText = transform.Find<Text>("Main/Text",true);
        _closeButton.onClick.AddListener(Close);
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
    }

    public void OnShow(List<ShareFleet> info, string name)
    {
        _nameText.text = Lang.Get("{0}的舰队", name);
        var idx = 0;
        for (var i = 0; i < _slots.Length; ++i)
        {
            // info must be sorted by seq ascending, with seq n mapping to slot n-1. For example,
            // seqs [2,5] fill slots 1 and 4 and hide the rest. An out-of-order or duplicate seq
            // stops matching, so every entry after it stays hidden.
            if (idx < info.Count && info[idx].seq == i+ 1)
            {
                _slots[i].Refresh(info[idx]);
                ++idx;
            }
            else
            {
                _slots[i].Hide();
            }
        }
    }
}
