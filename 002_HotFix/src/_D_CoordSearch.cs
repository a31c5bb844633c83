/*
 * Lets the player enter world X and Y coordinates and jump there. OnShow fills both fields with
 * the current world position. Update re-sanitises a field whenever its text changes, keeping only
 * digits and clamping to 1..500. Jump rejects empty fields; otherwise it parses both, passes the
 * planet id for that point to WorldTrigger, and closes.
 */
using System;
using UnityEngine.UI;

public class _D_CoordSearch : Dialog
{
	private InputField _inputX;
	private InputField _inputY;
	private Button _btnJump;

	private Text _txtX;
	private Text _txtY;

	private int _posX = 1;
	private int _posY = 1;

	private UnityEngine.Color _defaultColor;

	private UnityEngine.Color _changedColor;

	private Button _closeBtn;

	protected override void InitRef()
	{
		this._inputX = cuh.Get<InputField>("_inputX");
		this._inputY = cuh.Get<InputField>("_inputY");
		this._txtX = cuh.Get<Text>("_txtX");
		this._txtY = cuh.Get<Text>("_txtY");
		this._inputX.text = "0";
		this._inputY.text = "0";

		_btnJump = cuh.Get<Button>("_btnJump");

		// Labels start in the placeholder's color; the first typed character switches a label back
		// to its own original color.
		_defaultColor = cuh.Get<Text>("Placeholder").color;

		_changedColor = _txtX.color;

		_closeBtn = cuh.Get<Button>("CloseButton");
		_closeBtn.onClick.AddListener(Close);

		_btnJump.onClick.AddListener(() =>
		{
			if(string.IsNullOrEmpty(_inputX.text) || string.IsNullOrEmpty(_inputY.text))
			{
				MessageManager.Show(Lang.Get("请输入X、Y坐标"));
				return;
			}

			JumpTo();
		});

		_inputX.onValidateInput += (string text, Int32 charIndex, Char addedChar) =>
		    {
			    _txtX.color = _changedColor;
			    // Surrogate code units are replaced by char 0, which InputField treats as
			    // rejecting the character.
			    if(Char.GetUnicodeCategory(addedChar) == System.Globalization.UnicodeCategory.Surrogate)
			    {
				    return Convert.ToChar(0);
			    }
			    else
			    {
				    return addedChar;
			    }
		    };

		_inputY.onValidateInput += (string text, Int32 charIndex, Char addedChar) =>
		{
			_txtY.color = _changedColor;
			if(Char.GetUnicodeCategory(addedChar) == System.Globalization.UnicodeCategory.Surrogate)
			{
				return Convert.ToChar(0);
			}
			else
			{
				return addedChar;
			}
		};

	}

	private void JumpTo()
	{
		_posX = Int32.Parse(_inputX.text);
		_posY = Int32.Parse(_inputY.text);

		WorldTrigger.Inst.SetNextTargetPos(new UnityEngine.Vector2(_posX, _posY).ToPlanetID());
		Close();
	}

    public override bool IsFullScreen() {
        return false;
    }

    protected override void OnCreate()
	{
	}

	public void OnShow()
	{
		_posX = (int)WorldPosition.Inst.GetX();
		_posY = (int)WorldPosition.Inst.GetY();
		this._inputX.text = _posX.ToString();
		this._inputY.text = _posY.ToString();

		_txtX.color = _defaultColor;
		_txtY.color = _defaultColor;
	}
	/// <summary>
	/// Last text seen for each field. Update runs CheckInputXy only after a change, then stores the
	/// sanitised text so it does not trigger again.
	/// </summary>
	string oldX = "";
	string oldY = "";

	/// <summary>
	/// Example: "0a12" becomes "012" and is kept, "0" becomes "1", and "777" becomes "500". An
	/// empty result stays empty, so Jump can report it.
	/// </summary>
	private void CheckInputXy(InputField input)
	{
		string allStr = "";
		foreach (var item in input.text)
		{
			if (item >= '0' && item <= '9')
			{
				allStr = allStr + item;
			}
		}
		input.text = allStr;

		if (String.IsNullOrEmpty(input.text)) return;

		int value = Int32.Parse(input.text);
		if (value < 1)
		{
			input.text = "1";
		}
		else if (value > 500)
		{
			input.text = "500";
		}
	}

	public override void Update()
	{
		if (this._inputX.text != oldX)
		{
			CheckInputXy(_inputX);
			oldX = _inputX.text;
		}
		if (this._inputY.text != oldY)
		{
			CheckInputXy(_inputY);
			oldY = _inputY.text;
		}
	}
}
