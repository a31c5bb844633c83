/*
 * Items that expose an icon Sprite, a path name and a click-guide string.
 */
using UnityEngine;

public interface IGetItem 
{
   string GetClickGuide();
    Sprite GetIcon();
    string GetPathName();
}
