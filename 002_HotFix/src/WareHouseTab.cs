/*
 * Shows the warehouse tab: a capacity bar for each of crystal, metal and energy, a numbered rules
 * text and the count of advanced base rebuilds. OnCreate finds the UI nodes, subscribes to
 * resource and rebuild events, and draws the bars once with a count of -1, which shows "--" as the
 * capacity. Each OnShow sends the "getBeAttackedTimes" RPC, and its reply goes to _UpdateResInfo.
 * That method works out one shared capacity and passes it to the three ResourceItem rows.
 * _isShowing gates the resource event so that no RPC is sent while the tab is closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class WareHouseTab : TabViewBase
    {

     
        private Text _textWareHouseDesc;
        private Text _textTimes;
        private RectTransform _descTextObj;
        public override void OnCreate()
        {
            base.OnCreate();
            InitRef();
            InitListener();
            _UpdateResInfo(-1);
        }

        /// <summary>
        /// Set only by OnShow and cleared by OnClose, so resource events received while the tab is
        /// hidden send no RPC.
        /// </summary>
        private bool _isShowing = false;
        private void InitRef()
        {
            _textWareHouseDesc = transform.FindText("Banner/Scroll View/Viewport/DescObj/WareHouseDesc");
            _textTimes = transform.FindText("Banner/Text_times");
            _crystal = new ResourceItem(transform.Find("Crystal"));
            _metal = new ResourceItem(transform.Find("Metal"));
            _energy = new ResourceItem(transform.Find("Energy"));
            _descTextObj = transform.Find<RectTransform>("Banner/Scroll View/Viewport/DescObj");
            // The texts are localised once at creation. The first one has the 35 percent value put
            // into its placeholder after the lookup.
            _des1 = string.Format(Lang.Get("当主基地被攻破时，超出容量上限的部分资源会被掠夺<Color=#ffcc00ff>（{0}%）</Color>\n"), 35);
            _des2 =Lang.Get("当死星被攻破时，重氢会被掠夺\n");
            _des3 =
                Lang.Get(
                    "每次基地被攻破，如果被同时掠夺走晶体和金属，仓库容量会暂时获得<Color=#00ff00ff>5%增益</Color>，升级任意建筑，增益效果会消失\n");
            _des4 =
                Lang.Get(
                    "仓库4级开始，每升<Color=#ffcc00ff>2级</Color>仓库会获得<Color=#00ff00ff>1次</Color>高级重建基地次数，基地被攻破自动使用高级重建效果，给予大量物资援助并提供<Color=#00ff00ff>8小时保护</Color>");
        }

        ResourceItem _crystal;
        ResourceItem _metal;
        ResourceItem _energy;

        private string _des1;
        private string _des2;
        private string _des3;
        private string _des4;

        private void InitListener()
        {
            // The resource listener goes through the _isShowing check, but the rebuild listener
            // updates the label even while the tab is hidden.
            EventCenter.Instance.UpdateResInfo.AddListener(OnEventResChange);
            EventCenter.Instance.BaseRebuildCountUpdate.AddListener(UpdateRebuildUi);
        }

        /// <summary>
        /// The order is: the static text, then the rebuild count read from local data, then the
        /// RPC-based capacity refresh, whose reply arrives later.
        /// </summary>
        public override void OnShow()
        {
            _isShowing = true;
            SetDownDes();
            UpdateRebuildUi();
            
            UpdateResInfo();
            // Puts the rules text back at the top of its scroll view each time the tab is opened.
            InitDescPosition();
        }

        private void InitDescPosition()
        {
            // Only the y position is reset to 0; x and z are kept.
            _descTextObj.localPosition =
                new Vector3(_descTextObj.localPosition.x, 0, _descTextObj.localPosition.z);
        }

        public override void OnClose()
        {
            _isShowing = false;
        }


        private void SetDownDes()
        {
            // The entries are numbered 1 to 3 in the order _des1, _des3, _des4. Each of these
            // texts supplies its own line break.
            _textWareHouseDesc.text = string.Format("1.{0}2.{1}3.{2}",
                _des1, _des3, _des4);
        }


        private void OnEventResChange()
        {
            if (_isShowing)
            {
                UpdateResInfo();
            }
        }

        private void UpdateRebuildUi()
        {
            int count = Uinfo.Instance.BaseRebuild.Info.senior_rebuild_count;
            _textTimes.text = string.Format(Lang.Get("高级重建基地次数：{0}"), count);
        }

        private void UpdateResInfo()
        {
            // The RPC blocks touch input until its reply arrives, and the returned int then
            // becomes the count in _UpdateResInfo.
            Rpc.SendWithTouchBlocking<int>("getBeAttackedTimes", null, data => { _UpdateResInfo(data); });
        }

        private void _UpdateResInfo(int count)
        {
            int level = Uinfo.Instance.Building.GetBuildingLv(30);
            // The capacity is base storage × (1 + buff) × (1 + 0.05 × count). For example, storage
            // 100000, buff 0.2 and count 2 give 100000 × 1.2 × 1.1 = 132000. The -1 used at
            // creation gives a factor of 0.95.
            long maxCapacity =
                Mathf.RoundToInt(Cfg.Warehouse.GetStorage(level) * (1 + MainContext.GetModule<BuffInfo>().GetStorageEnhanceBuff())
                        * (1 + 0.05f * count));
            _crystal.Refresh(maxCapacity, ResType.Crystal, count);
            _metal.Refresh(maxCapacity, ResType.Metal, count);
            _energy.Refresh(maxCapacity, ResType.Energy, count);
        }
    }

    /// <summary>
    /// One capacity row made of a slider, its fill image and a "current/max" label, all found under
    /// the given transform.
    /// </summary>
    public class ResourceItem
    {
        private Transform _transform;
        private Slider _slider;
        private Image _fill;
        private Text _resNum;

        public ResourceItem(Transform transform)
        {
            _transform = transform;
            OnCreate();
        }

        private void OnCreate()
        {
            _slider = _transform.Find<Slider>("Slider");
            _fill = _slider.transform.FindImage("Fill Area/Img_Fill");
            _resNum = _transform.FindText("resNum");
        }

        /// <summary>
        /// When resItemType is 0 the amount comes from Uinfo.Instance.Res; any other value reads it
        /// from ResourceWell. The count decides how the capacity is drawn: below 0 it shows "--", 0
        /// shows the plain number, and above 0 shows the number in green.
        /// </summary>
        public void Refresh(long maxCapacity, ResType type, int count, int resItemType = 0)
        {
            long res = resItemType == 0
                ? Uinfo.Instance.Res.GetResNum(type)
                : Uinfo.Instance.ResourceWell.GetResNum(type);
            // At or above capacity the bar is pinned full and turns red. When maxCapacity is 0,
            // any amount of 0 or more takes this branch, so the division below never divides by
            // zero in that case.
            if (res >= maxCapacity)
            {
                _slider.value = 1;
                _fill.color = _ColorConfig.SliderRed;
                if (count < 0)
                {
                    _resNum.text = string.Format("<Color=#ff0000>{0}</Color>/{1}", GLobal.NumFormat(res), "--");
                }
                else if (count == 0)
                {
                    _resNum.text = string.Format("<Color=#ff0000>{0}</Color>/{1}", GLobal.NumFormat(res),
                        GLobal.NumFormat(maxCapacity));
                }
                else
                {
                    _resNum.text = string.Format("<Color=#ff0000>{0}</Color>/<Color=#00ff00>{1}</Color>",
                        GLobal.NumFormat(res), GLobal.NumFormat(maxCapacity));
                }
            }
            else
            {
                // Fill ratio, for example 40000 of 132000 gives about 0.30.
                _slider.value = res / (float) maxCapacity;
                _fill.color = _ColorConfig.SliderGreen;
                if (count < 0)
                {
                    _resNum.text = string.Format("<Color=#00ff00>{0}</Color>/{1}", GLobal.NumFormat(res), "--");
                }
                else if (count == 0)
                {
                    _resNum.text = string.Format("<Color=#00ff00>{0}</Color>/{1}", GLobal.NumFormat(res),
                        GLobal.NumFormat(maxCapacity));
                }
                else
                {
                    _resNum.text = string.Format("<Color=#00ff00>{0}</Color>/<Color=#00ff00>{1}</Color>",
                        GLobal.NumFormat(res), GLobal.NumFormat(maxCapacity));
                }
            }
        }
    }
