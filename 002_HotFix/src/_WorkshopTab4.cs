/// <summary>
/// Produce tab listing material pre-production slots. OnShow ignores its arguments and calls
/// ProduceTab.OnShow with the fixed values 28 and 3. The callback fetches the production team for
/// 28, adds a cell per queued entry, then adds an empty cell per free slot.
/// </summary>
public class _WorkshopTab4 : ProduceTab
{
    ListView _listViewMatPre;
    public override void OnCreate()
    {
        gameObject.SetActive(true);
        var tran = transform.Find("Scroll View");
        _listViewMatPre = ListView.Create<_MatPreProduceItem>(tran);
    }
    public override void OnShow(int buildingPos, bool isCancel = false)
    {
        _listViewMatPre.Clear();
        base.OnShow(28, 3,()=> {
            _produce = Uinfo.Instance.Produce.GetProduceTeam(28);
            int freeNum = _produce.GetFreeTeamNum();
            for (int i = 0; i < _produce.Infos.Count; i++)
            {
                var cell = _listViewMatPre.AddItem<_MatPreProduceItem>();
                cell.Refresh(_produce.Infos[i]);
            }
            for (int i = 0; i < freeNum; i++)
            {
                var cell = _listViewMatPre.AddItem<_MatPreProduceItem>();
                cell.Refresh(null);
            }
        });
    }

}
