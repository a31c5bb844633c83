/*
 * Owns one buff tooltip panel, created lazily under the tip layer, and routes show, hide and
 * buff-change calls to it; its curUuid, reset to -1 on close, marks the shown ship.
 */
using UnityEngine;

public class BuffTipSupport
{
    public BuffTips BuffTips
    {
        get
        {
            if(_buffTips == null)
            {
                var tip = JDResources.LoadInstance<GameObject>("BattlePfb/pfb_BuffTips");
                tip.transform.SetParent(_tipLayer, false);
                var senceCanvas = EffectExtension.SeekCanvas(tip);
                var tipCanvas = tip.GetComponent<Canvas>();
                _buffTips = tip.AddBehaviour<BuffTips>();
                tip.SetActive(false);

                // When both canvases exist, the tip canvas copies the scene canvas's size and
                // position so both cover the same area.
                if(senceCanvas && tipCanvas)
                {
                    tipCanvas.GetComponent<RectTransform>().sizeDelta = senceCanvas.GetComponent<RectTransform>().sizeDelta;
                    tipCanvas.GetComponent<RectTransform>().position = senceCanvas.GetComponent<RectTransform>().position;
                }
            }
            return _buffTips;
        }
    }

    private Transform _tipLayer;
    private BuffTips _buffTips;

    public BuffTipSupport(Transform hintLayer)
    {
        _tipLayer = hintLayer;
    }

    public void ShowBuffTip(int uuid, DictionaryList<int, int> buffs){
        if(BuffTips.curUuid != uuid){
            HideBuffTip();
        }
        BuffTips.gameObject.SetActive(true);
        BuffTips.OnShow(uuid, buffs);
    }

    public void HideBuffTip(){
        BuffTips.Close();
    }

    public void OnBuffUpdated(int uuid, DictionaryList<int, int> buffs)
    {
        
        // With no open tip there is nothing to refresh. Updates for other ships are ignored, and
        // an empty buff list closes the tip.
        if(BuffTips.curUuid < 0){
            return;
        }
        if(BuffTips.curUuid == uuid){
            if(buffs == null || buffs.Count == 0)
            {
                HideBuffTip();
            }else{
                ShowBuffTip(uuid, buffs);
            }
        }
    }

    public void Clear()
    {
        // Like every call here, this creates the panel if none exists yet.
        HideBuffTip();
    }
}
