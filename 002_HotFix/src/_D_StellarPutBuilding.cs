/*
 * A dialog for choosing one stellar building to place beside a stronghold point. OnShow stores the
 * target planet id and the point, then Refresh rebuilds one card per configured building id and
 * finishes with nothing chosen. The same rebuild runs on the building-update event. Choosing a
 * card reveals the put button, which sends the build request for the chosen id and closes. Each
 * nested card switches between chosen and unchosen layouts and enables its choose button only when
 * the building can be set on the point.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 据点放置建筑
/// </summary>
public class _D_StellarPutBuilding : Dialog
{
    #region components

    private Text _title;

   
    private Button _btnPut;
    private Button _btnClose;

    #endregion

    /// <summary>
    /// Passed straight from OnShow to the build request, alongside the point's own planet_id.
    /// </summary>
    private int _planetId;
    private P_WorldUnitInfo _stellarPoint;

    private TabBtnHelper _cardTabs;
    

    protected override void InitRef()
    {
        _title = Find<Text>("Main/MainBg/Text_Title");
        _btnPut = Find<Button>("Main/Btn");
        _btnClose = Find<Button>("CloseButton");
        var root = Find<RectTransform>("Main/Scroll View/Viewport/Content");
        // The content's first child is handed to the helper with the root, so Content needs at
        // least one child or GetChild(0) throws.
        _cardTabs = new TabBtnHelper(root,root.GetChild(0).gameObject);
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _btnClose.onClick.AddListener(Close);
        // The handler receives the old and new card ids.
        _cardTabs.OnTabSwitch += OnClickTab;
        // Any building update rebuilds all cards so their availability stays current.
        AddEvent(EventCenter.Instance.UpdateStellarBuilding,Refresh);
        _btnPut.onClick.AddListener(PutStellarBuilding);
    }

    public void OnShow(int planetId,P_WorldUnitInfo stellarPoint)
    {
        _planetId = planetId;
        _stellarPoint = stellarPoint;
        Refresh();
    }

    private void Refresh()
    {
        if (!IsShowing)
        {
            return;
        }
        
        // Clears the previous cards so repeated refreshes do not stack duplicates.
        _cardTabs.Clear();
        var buildings = Cfg.Stellar.GetAllBuildingIdList();
        for (int i = 0; i < buildings.Count; i++)
        {
            var bid = buildings[i];
            // The building id is the card's key, and the put button reads the current one back
            // with GetCurrentSpId.
            var card = _cardTabs.AddTab<SBuildingCard>(bid);
            card.Refresh(_stellarPoint,bid);
        }

        _cardTabs.FinishWithClickNone();
    }

    private void OnClickTab(int oldCardId,int newCardId)
    {
      // An id of -1 means no card is chosen, so there is nothing to put.
      _btnPut.gameObject.SetActive(newCardId != -1);
    }

    private void PutStellarBuilding()
    {
        // Without a point, only a message appears and the dialog stays open.
        if (_stellarPoint == null)
        {
            MessageManager.Show(Lang.Get("该建筑只能放在己方黑洞争夺战据点旁"));
        }
        else
        {
            // The chosen card's building id is sent with both planet ids and the point's land
            // type.
            var bid = _cardTabs.GetCurrentSpId();
            Singleton<StellarBuildingInfo>.Instance.CastleSupremacyBuild(_planetId,_stellarPoint.planet_id,_stellarPoint.land_type, bid);
            Close();
        }
       
    }




    private class SBuildingCard : TabBtnBase
    {
        /// <summary>
        /// Colours for the unchosen state: _blue for the name, _lightCyan when choosing is allowed,
        /// _darkBlue when it is not.
        /// </summary>
        private readonly Color _blue = new Color(84f / 255, 211f / 255, 1f);
        private readonly Color _darkBlue = new Color(67f / 255, 145f / 255, 190f / 255);

        private readonly Color _lightCyan = new Color(204f / 255, 1f, 1f);
        private readonly Color _yellow = new Color(1f, 149f / 255, 0f);


        private GameObject _choosedObj;
        private GameObject _unchoosedObj;
        private Text _name;
        private Image _icon;
        private Button _btnChoose,_cancel;
        private Text _textChoose;
        private Button _detail;
       
        public override  void Awake()
        {
            base.Awake();
            _name = transform.Find<Text>("Text_name", true);
            _icon = transform.Find<Image>("Img_icon", true);
            _btnChoose = transform.Find<Button>("Obj_unchoosed/Btn_choose", true);
            _textChoose = transform.Find<Text>("Obj_unchoosed/Btn_choose/Text", true);
            _cancel = transform.Find<Button>("Obj_choosed/Btn_cancel", true);
            // The icon also works as a button that opens the detail dialog for this card's
            // building.
            _detail = transform.Find<Button>("Img_icon", true);
            _choosedObj = transform.Find<GameObject>("Obj_choosed", true);
            _unchoosedObj = transform.Find<GameObject>("Obj_unchoosed", true);
            _detail.onClick.AddListener(() =>
            {
                DialogManager.Show<_D_StellarBDetail>().OnShow(_buildingId);
            });
        }

        public override void Select()
        {
            base.Select();
            _name.color = Color.white;
            // The chosen layout gets a white name and the "selected" label.
            _textChoose.text = Lang.Get("已选择");
            _choosedObj.SetActive(true);
            _unchoosedObj.SetActive(false);

        }

        public override void Unselect()
        {
            base.Unselect();
            
            _choosedObj.SetActive(false);
            _unchoosedObj.SetActive(true);
            
            // Without a point, only the layouts switch; the name colour and button state stay as
            // they were.
            if (_stellarPoint== null)
            {
                return; 
            }
            
            _name.color = _blue;
            // Both branches set the same label; only its colour and whether the button can be
            // pressed differ.
            if (Singleton<StellarBuildingInfo>.Instance. CanStellarBuildingSet(_stellarPoint,_buildingId))
            {
                _textChoose.color = _lightCyan;
                _btnChoose.interactable = true;
                _textChoose.text = Lang.Get("选择");
            }
            else
            {
                _textChoose.color = _darkBlue;
                _btnChoose.interactable = false;
                _textChoose.text = Lang.Get("选择");
            }
        }
        
        private P_WorldUnitInfo _stellarPoint;
        private int _buildingId;

        /// <summary>
        /// Stores the point and id, then loads the name and the icon for the player's ustate.
        /// Unselect then puts the card into its unchosen state.
        /// </summary>
        public void Refresh(P_WorldUnitInfo stellarPoint,int buildingId)
        {
            _stellarPoint = stellarPoint;
            _buildingId = buildingId;
            var cfg = Cfg.Stellar.GetSBuildingData(buildingId);
            _name.text = cfg.name;
            var bTeam = Singleton<PlayerInfo>.Instance.Info.ustate;
            _icon.sprite = Cfg.Stellar.GetBuildSprite(_buildingId,bTeam);
            Unselect();
        }
        

        public override Button GetButton()
        {
            return _btnChoose;
        }

      
    }
}
