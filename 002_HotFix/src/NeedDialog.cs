using System;

/// <summary>
/// 标记一个界面类需要以 Dialog 方式打开
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class NeedDialogAttribute : Attribute
{
}
