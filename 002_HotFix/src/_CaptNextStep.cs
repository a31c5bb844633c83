/*
 * Shows the sync-rate gain for a training step, and on click asks the parent training panel stored
 * by Refresh to redraw, so Refresh must run before the button is used.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class _CaptNextStep : JDBehaviour
{
    private Text _desc;

    private Button _btnNextStep;

    private _CaptTrainPanel _tPanel;

    public override void Awake()
    {
        base.Awake();

        _desc = transform.Find<Text>("Scroll View/Viewport/Text");
        _btnNextStep = transform.Find<Button>("BtnNextStep");
        _btnNextStep.onClick.AddListener(() =>
        {
            _tPanel.RefreshTrainPanel(false);
        });
    }

    public void RefreshDesc(int sid, int cid, int infoShipId, int expAdd)
    {
        // Only expAdd reaches the text.
        _desc.text = Lang.Get("同步率+{0}", expAdd);
    }

    public void Refresh(_CaptTrainPanel tPanel)
    {
        _tPanel = tPanel;
    }
}
