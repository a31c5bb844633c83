using UnityEngine.UI;

/// <summary>
/// 界面的 CanvasScaler，按 referenceResolution 适配屏幕
/// </summary>
public class JDCanvasScaler : CanvasScaler
{
}
