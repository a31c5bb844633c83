/*****    脚本备注   *****/
//  生活 修改语言
/*****    脚本备注：具体逻辑看文档pc440   *****/
public class _D_Language : Dialog
{    
  public override DialogDestroyPattern DestroyPattern
  { get { return DialogDestroyPattern.Delay; } }

  protected override void InitRef()
  {
      // Builds the language list over the scroll content once in InitRef; the created object is
      // not kept in a field.
      new  _GameSetting_Language(transform.Find("Scroll View/Viewport/Content"));
  }
  
  public override bool IsFullScreen()
  {
    return true;
  }
  
  protected override void OnCreate()
  {
    
  }
}
