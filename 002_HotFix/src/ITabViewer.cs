/*
 * Creates, shows and closes tab views, and maps tab indices to ids in both directions.
 */
using UnityEngine;

public interface ITabViewer
{
    ITabView CreateTabView(int tabIndex);

    void ShowTabView(ITabView tabView);

    void CloseTabView(ITabView tabView);

    int TabIndexToId(int tabIndex);

    int TabIdToIndex(int tabId);
}
