/*
 * Shows one entry in an activity 2111 player list. When Refresh gets null it shows the free
 * placeholder; otherwise it fills the busy view with the player's name, head icon, castle
 * coordinates and key count, and its button enters the world at that castle.
 */
using UnityEngine;
using UnityEngine.UI;

internal class _Act2111SelectPlayerItem : JDBehaviour
{
    private GameObject _objBusy;
    private GameObject _objFree;
    private JDText _textName;
    private JDText _textDetail;
    private Image _iconHead;
    private Button _btnGo;
    private P_2111BattleInfo _info;

    public override void Awake()
    {
        _objBusy = transform.Find<GameObject>("Busy");
        _objFree = transform.Find<GameObject>("Free");
        _textName = transform.Find<JDText>("Busy/Name/Text");
        _textDetail = transform.Find<JDText>("Busy/Image/Text");
        _iconHead = transform.Find<Image>("Busy/Hero/Icon");
        _btnGo = transform.Find<Button>("Busy/Button");
        _btnGo.onClick.AddListener(() =>
        {
            // Reads _info from the latest Refresh. The button lives under Busy, which is only
            // shown when info is non-null.
            WorldConfig.WorldController.EnterWorld(false, _info.castle_id);
        });
    }

    public void Refresh(P_2111BattleInfo info)
    {
        _info = info;
        if (info == null)
        {
            _objFree.SetActive(true);
            _objBusy.SetActive(false);
            return;
        }
        _objFree.SetActive(false);
        _objBusy.SetActive(true);
        _textName.text = _info.uname;
        _iconHead.sprite = Cfg.Role.GetHeadIcon(_info.uphoto, 0);
        // The castle id is turned into world coordinates, shown as [x,y].
        Vector2 pos = WorldPosition.PlanetId_to_WorldPos_V2(_info.castle_id);
        // The key count is multiplied by Cfg.Activity2111.KeyRate and the product is cast to long,
        // which drops any fraction, before number formatting.
        _textDetail.text = Lang.Get("<Color=#ffcc00>[{0},{1}]</Color>\n密钥数：{2}",
            pos.x, pos.y, GLobal.NumFormat((long)(_info.key_num * Cfg.Activity2111.KeyRate)));
    }
}
