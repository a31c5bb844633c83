/*
 * Minimal wormhole panel: Init caches the title, close button and root object without calling base
 * Init. OnShow activates the root and writes planet_name into the title, and OnClose deactivates
 * the root.
 */
using UnityEngine.UI;
using UnityEngine;

public class _PlnDlg_WormHole : _PlanetPage
{
    Text _title;
    Button _btn;
    GameObject _obj;
    public override void Init(GameObject obj, _D_Top_Star a)
    {
        _title = obj.transform.FindText("_Title");
        _btn = obj.transform.FindButton("_mod_Detail/Button/_BtnClose");
        _obj = obj;

        _btn.onClick.AddListener(OnClose);
    }

    public void OnShow(P_WorldUnitInfo info)
    {
        _obj.SetActive(true);
        _title.text = Lang.Get("<Color=#84FFDE>[{0}]</Color>的虫洞", info.planet_name);
    }
    public override void SetFunction()
    {
    }
    public void OnClose()
    {
        _obj.SetActive(false);
    }
}
