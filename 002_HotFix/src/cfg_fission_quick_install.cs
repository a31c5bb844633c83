/*
 * Holds one quick-install cost row and parses its card and device-box strings through
 * GlobalUtils.ParseItem, caching each result after the first call.
 */
using System.Collections.Generic;
using System.Linq;

public class cfg_fission_quick_install
{
    public int id { get; set; }
    public int cost_coin1 { get; set; }
    public int cost_coin2 { get; set; }
    public string cost_card { get; set; }
    public int precise_match { get; set; }
    private string _desc; public string desc { get { return Lang.TranslateFromDb(_desc); } set { _desc = value; } }
    public string cost_device_box { get; set; }
    public int particle_num { get; set; }

    private List<P_Item> _costCards;

    public List<P_Item> GetCostCards()
    {
        if (_costCards != null)
        {
            return _costCards;
        }

        var items = GlobalUtils.ParseItem(cost_card);
        _costCards = items.ToList();
        return _costCards;
    }

    /// <summary>
    /// Uses only the first parsed card: its id is looked up in Cfg.FissionShop and that row's
    /// show_type is returned, or 0 when there are no cards.
    /// </summary>
    public int GetCostCardType()
    {
        var cards = GetCostCards();
        if (cards.Count > 0)
        {
            return Cfg.FissionShop.GetData(cards[0].id).show_type;
        }
        return 0;
    }

    private P_Item _costDeviceBox;

    public P_Item GetCostDeviceBox()
    {
        if (_costDeviceBox != null)
        {
            return _costDeviceBox;
        }

        // Keeps only the first item that ParseItem returns.
        _costDeviceBox = GlobalUtils.ParseItem(cost_device_box)[0];
        return _costDeviceBox;
    }
}
