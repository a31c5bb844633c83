/*
 * Tooltip that shows metal, crystal and energy amounts in two groups: warehouse stock from ResInfo
 * and resource well stock from ResourceWellInfo.
 */
using UnityEngine;
using UnityEngine.UI;


public class _D_Tips_Res : TipDialog
{
	private JDText[] _resInWareHouse;
	private JDText[] _resInResWell;

	protected override void InitRef()
	{
		// In both arrays, index 0 is metal, 1 is crystal and 2 is energy, which OnShow relies on.
		_resInWareHouse = new[]
		{
			transform.Find<JDText>("Main/01/TextMetal"),
			transform.Find<JDText>("Main/01/TextCrystal"),
			transform.Find<JDText>("Main/01/TextEnergy")
		};

		_resInResWell = new[]
		{
			transform.Find<JDText>("Main/02/TextMetal"),
			transform.Find<JDText>("Main/02/TextCrystal"),
			transform.Find<JDText>("Main/02/TextEnergy")
		};
	}

	/// <summary>
	/// Values are read once per call and are not updated while the tip stays open.
	/// </summary>
	public void OnShow()
	{
		_resInWareHouse[0].text = GLobal.NumFormat(Singleton<ResInfo>.Instance.Info.num_metal);
		_resInWareHouse[1].text = GLobal.NumFormat(Singleton<ResInfo>.Instance.Info.num_crystal);
		_resInWareHouse[2].text = GLobal.NumFormat(Singleton<ResInfo>.Instance.Info.num_energy);
		_resInResWell[0].text = GLobal.NumFormat(Singleton<ResourceWellInfo>.Instance.ResWellInfo.num_metal);
		_resInResWell[1].text = GLobal.NumFormat(Singleton<ResourceWellInfo>.Instance.ResWellInfo.num_crystal);
		_resInResWell[2].text = GLobal.NumFormat(Singleton<ResourceWellInfo>.Instance.ResWellInfo.num_energy);
	}
}
