/*
 * Shows either the wreckage model or one base model under this object, according to WreckageInfo,
 * and makes the visible one clickable. Awake hides the four child models, then refreshes them once
 * loading has finished, on a planet move to another area, and on UpdateWreckage. Bag updates that
 * change any of three item counts from WreckageInfo trigger a data refresh. Clicking the wreckage
 * opens its dialog, while clicking a base model switches to that base's scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class WreckageItem : JDBehaviour
{
    private GameObject[] _wreckageList;
    private BoxCollider collider;
    private _ModelClickable clickModel;
    public override void Awake()
    {
        _og = transform.GetComponent<ObjectGroup>();
        // Children 0 to 3 are expected in order: wreckage first, then three base models that
        // CheckWreckageShow selects by index.
        _wreckageList = new GameObject[] { transform.GetChild(0).gameObject,
                                           transform.GetChild(1).gameObject,
                                           transform.GetChild(2).gameObject,
                                           transform.GetChild(3).gameObject,};
        foreach(GameObject go in _wreckageList)
        {
            go.SetActive(false);
        }

        EventCenter.Instance.LoadingFinish.AddListener(()=> {
            // Added only after loading finishes; a move refreshes the models only when the old and
            // new positions lie in different areas.
            EventCenter.Instance.MovePlanet.AddListener((pos1, data) =>
            {
                if (WorldPositionCul.GetAreaIndex(data.planet_id) != WorldPositionCul.GetAreaIndex(pos1))
                {
                    CheckWreckageShow();
                }
            });

            CheckWreckageShow();
        });
        EventCenter.Instance.UpdateWreckage.AddListener(CheckWreckageShow);
        EventCenter.Instance.UpdatePlayerItem.AddListener(() =>  {

            // A null first entry means the wreckage data is not ready, so no comparison is made.
            if (Singleton<WreckageInfo>.Instance.Infos[0] == null)
                return;

            long tai = Uinfo.Instance.Bag.GetItemCount(14014);
            long meng = Uinfo.Instance.Bag.GetItemCount(14015);
            long xing = Uinfo.Instance.Bag.GetItemCount(14016);

            // Any item count differing from its WreckageInfo entry (slots 0 to 2) triggers
            // Refresh(null) to bring the data back in line.
            if (tai != Singleton<WreckageInfo>.Instance.Infos[0].wreckage_count || 
                meng != Singleton<WreckageInfo>.Instance.Infos[1].wreckage_count || 
                xing != Singleton<WreckageInfo>.Instance.Infos[2].wreckage_count )
            {

                Singleton<WreckageInfo>.Instance.Refresh(null);

            }
        });
    }

    private string GetPfbRefName(int index)
    {
        switch(index)
        {
            case 0: return "Wreckage";
            case 1: return "Asteriod";
            case 2: return "Moon";
            case 3: return "DeadStar";
            default: return "Wreckage";
        }
    }

    private GameObject CreateWreckageObject(int index)
    {
        string pfb = GetPfbRefName(index);
        return Instantiate(_og.Ref<GameObject>(pfb), transform, false);
    }

    public void CheckWreckageShow()
    {
        // The base slot is fixed at 3, and this same value selects which child shows after reform
        // and which scene the click opens.
        int index = 3;
        bool isReformed = Singleton<WreckageInfo>.Instance.IsReformed(index); 
        bool show = Singleton<WreckageInfo>.Instance.IsVisible(index);
        if (!isReformed)
        {
            
            // Before reform only child 0 can show, per IsVisible; children 1 to 3 are hidden
            // below.
            _wreckageList[0].gameObject.SetActive(show); //开启

            collider = _wreckageList[0].GetComponentInChildren<BoxCollider>();
            // The collider's _ModelClickable is added once and reused on later calls.
            clickModel = collider.gameObject.GetComponent<_ModelClickable>();
            if (clickModel == null)
                clickModel = collider.gameObject.AddComponent<_ModelClickable>();
            // OnClick is replaced on each call, so repeated refreshes leave one handler rather
            // than stacking them.
            clickModel.OnClick = () =>
            {
                OnClickWreckage();
            };

            for (int i = 1; i <= 3; i++)
            {
                _wreckageList[i].gameObject.SetActive(false);
            }
        }
        else
        {
            _wreckageList[0].gameObject.SetActive(false);
            for (int i = 1; i <= 3; i++)
            {
                // Only the child matching index becomes active, yet all three get click handlers;
                // with index 3, clicking child 3 calls OnClickMoon(3) and switches to "DeadStar".
                _wreckageList[i].gameObject.SetActive(index == i);

                collider = _wreckageList[i].GetComponentInChildren<BoxCollider>();
                clickModel = collider.gameObject.GetComponent<_ModelClickable>();
                if (clickModel == null)
                    clickModel = collider.gameObject.AddComponent<_ModelClickable>();
                clickModel.OnClick = () =>
                {
                    OnClickMoon(index);
                };
            }
        }
    }

    private void OnClickWreckage()
    {
        DialogManager.Show<_D_Wreckage>().OnShow();
    }

    private void OnClickMoon(int id)
    {
        string pfb = "";
        switch (id)
        {
            // Maps a base slot to a scene name; unknown ids fall back to "Moon".
            case 1:
                pfb = "Asteroid"; break;
            case 2:
                pfb = "Moon"; break;
            case 3:
                pfb = "DeadStar"; break;
            default:
                pfb = "Moon";
                break;
        }
        _GameSceneManager.Instance.SwitchScene(pfb);
    }

    private ObjectGroup _og;

}
