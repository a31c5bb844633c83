/*
 * Runs the overseas new-role screen as a plain object wrapping a Transform. The constructor finds
 * the controls and calls Start, which wires listeners, selects male and asks the server for a
 * random name. The sex buttons set _sex and _headId together and swap the Yes and No markers
 * between two fixed positions. Confirming sends name, sex and head id in one request; on success
 * it updates User and the SDK, destroys the screen object and raises OnNewAccountCreateFinish.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class _NewAccountOversea
{
    private Button _maleBtn;
    private Button _femaleBtn;
    private Transform _yesTrans;
    private Transform _noTrans;

    private readonly Button _rankNameBtn;
    private readonly Button _intoGameBtn;
    private readonly InputField _nameInput;

    private GameObject _effmale;
    private GameObject _efffemale;

    public System.Action OnNewAccountCreateFinish;

    /// <summary>
    /// 1 for male and 2 for female; only SetSelectSex sets it, always together with _headId.
    /// </summary>
    private int _sex;
    private readonly Transform _transform;
    
    public const int headMaleId = 2;
    public const int headFemaleId = 3;
    private int _headId;

    /// <summary>
    /// The two marker spots. For male, SetSelectSex puts Yes at _pos2 and No at _pos1; for female
    /// it does the reverse.
    /// </summary>
    Vector3 _pos1 = new Vector3(-297f, -410f, 0);
    Vector3 _pos2 = new Vector3(77, -410, 0);

    public _NewAccountOversea(Transform transform)
    {
        this._transform = transform;
        _rankNameBtn = transform.Find<Button>("UI/Login/RandomNameButton");
        _intoGameBtn = transform.Find<Button>("UI/IntoGameButton");
        _nameInput = transform.Find<InputField>("UI/Login/InputField");

        _maleBtn = transform.Find<Button>("UI/Main/MaleBtn");
        _femaleBtn = transform.Find<Button>("UI/Main/FemaleBtn");
        _yesTrans = transform.Find("UI/Main/Yes");
        _noTrans = transform.Find("UI/Main/No");
        _effmale = transform.Find<GameObject>("UI/Main/MaleBtn/malebtn_eff");
        _efffemale = transform.Find<GameObject>("UI/Main/FemaleBtn/femalebtn_eff");

        Start();
    }

    private void Start()
    {
        InitListener();
        InitUI();

        // 进入界面自动请求一个随机名字
        RequestRankName(name => _nameInput.text = name);
    }

    private void InitListener()
    {
        _rankNameBtn.onClick.AddListener(OnClickRankNameBtn);
        _intoGameBtn.onClick.AddListener(OnClickIntoGameBtn);
        _maleBtn.onClick.AddListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.UI, 9);
            SetSelectSex();
        });
        _femaleBtn.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.UI, 9);
            SetSelectSex(false);
        });
        // Returning '\0' makes Unity's InputField drop the typed character. UTF-16 surrogate
        // halves therefore never reach the text, so characters outside the Basic Multilingual
        // Plane, such as many emoji, cannot be entered.
        _nameInput.onValidateInput += delegate (string text, int charIndex, char addedChar) {
            var val = char.GetUnicodeCategory(addedChar);
            return val == UnicodeCategory.Surrogate ? '\0' : addedChar;
        };
    }

    private void InitUI()
    {
        // Defaults to male. The name is cleared here and then filled by the random-name request
        // that Start sends afterwards.
        SetSelectSex();
        _nameInput.text = "";
    }

    private void OnClickIntoGameBtn()
    {
        // Fields go in positional order (name, sex, head id), and the name is sent as typed, with
        // no local check for length or emptiness.
        string requestData = Json.ToJsonString(_nameInput.text, _sex, _headId);

        _AlertLoading alert = Alert.Loading(Lang.Get("正在创建角色..."));
        Rpc.SendWithTouchBlocking<string>("createUinfo", requestData, (data) =>
        {
            alert.Close();
            User.role_create_ts = data; // 创建角色时间戳，SDK计费需要主动传次数据
            PlatformSdk.GetInstance().CreateUinfo(SdkHelper.CreateNewPlayerInfo(_nameInput.text)); //继续进入游戏界面
            PlatformSdk.GetInstance().PlatformLogEvent("_tdSelectForce", User.Uid.ToString() + "|" + _nameInput.text);
            // The screen object is destroyed before OnNewAccountCreateFinish is raised; with no
            // subscriber, nothing further runs.
            Object.Destroy(_transform.gameObject);
            if (OnNewAccountCreateFinish != null)
            {
                OnNewAccountCreateFinish();
            }
        }, (string errMsg) =>
        {
            alert.Close();
            MessageManager.Show(errMsg);
        });
    }

    private void OnClickRankNameBtn()
    {
        RequestRankName(name => _nameInput.text = name);
    }

    private void RequestRankName(System.Action<string> callback)
    {
        // The request carries no data, and only a success handler is passed, which hands the
        // returned name to the callback.
        Rpc.SendWithTouchBlocking<string>("getRandName", null, data =>
        {
            if (callback != null)
            {
                callback(data);
            }
        }/*方法内部会弹提示*/);
    }

    /// <summary>
    /// Example: SetSelectSex(false) sets _sex to 2 and _headId to 3 and shows only the female
    /// effect.
    /// </summary>
    private void SetSelectSex(bool male = true)
    {
        if (male)
        {
            _yesTrans.localPosition = _pos2;
            _noTrans.localPosition = _pos1;
            _sex = 1;
            _headId = headMaleId;
            _effmale.SetActive(true);
            _efffemale.SetActive(false);
        }
        else
        {
            _yesTrans.localPosition = _pos1;
            _noTrans.localPosition = _pos2;
            _sex = 2;
            _headId = headFemaleId;
            _effmale.SetActive(false);
            _efffemale.SetActive(true);
        }
    }
}
