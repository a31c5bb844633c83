/*
 * Shows the selected battle server's name, a new-server badge and a plane marker, or a placeholder
 * when no server is selected. OnCreate must bind the game object and its children before Refresh
 * is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectedServerItem
{
	private GameObject _imgNew;

	private GameObject _imgPlane;

	private Text _textServerName;

	public Transform transform
	{
		get
		{
			return this.gameObject.transform;
		}
	}

	public GameObject gameObject { get; set; }

	public void OnCreate(GameObject go)
	{
		this.gameObject = go;
		this._textServerName = UguiExtension.Find<Text>(this.transform, "TextServerName", true);
		this._imgNew = UguiExtension.Find<GameObject>(this.transform, "Img_New", true);
		this._imgPlane = UguiExtension.Find<GameObject>(this.transform, "Img_Plane", true);
	}

	public void Refresh(BattleServerInfo info)
	{
		if (info == null)
		{
			this.ShowDefault();
			return;
		}
		this._textServerName.text = info.name;
		this._textServerName.color = ServerListItem.GetServerNameTextColor(info.state);
		this._imgNew.SetActive(ServerListItem.IsNewServer(info.state));
		this._imgPlane.SetActive(info.uid > 0);
	}

	private void ShowDefault()
	{
		this._textServerName.text = Lang.Get("请选择服务器");
		// The placeholder name is drawn in pale yellow (red 1, green 1, blue 0.4) with both
		// markers hidden.
		this._textServerName.color = new Color(1f, 1f, 0.4f);
		this._imgNew.SetActive(false);
		this._imgPlane.SetActive(false);
	}
}
