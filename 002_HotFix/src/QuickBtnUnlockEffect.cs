/*
 * Plays a short unlock effect on a button: the constructor instantiates the prefab under the given
 * parent, moves it onto layer 11, adds EffectOrderUtil, resets its local transform, and schedules
 * DestorySelf after 1.0 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
public class QuickBtnUnlockEffect
{
	const string path = "PFB_button_unlock_02";
	private GameObject _effect;
    public QuickBtnUnlockEffect(Transform parent)
    {
        var effect = GameObject.Instantiate(JDResources.Load<GameObject>(path));
        _effect = effect;
        effect.layer = 11;
        Transform[] ts = effect.GetComponentsInChildren<Transform>();
        // GetComponentsInChildren includes the root as well, and each child needs its own layer
        // set because a GameObject's layer does not pass down to its children.
        foreach (var item in ts)
        {
            item.gameObject.layer = effect.layer;
        }
        effect.AddComponent<EffectOrderUtil>();
        effect.transform.SetParent(parent);
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localScale = Vector3.one;
        effect.SetActive(true);
        _Scheduler.Instance.PerformWithDelay(1.0f, DestorySelf);
    }
    void DestorySelf()
	{
		if (_effect != null)
			GameObject.Destroy(_effect);
	}

    public void SetLocalScale(Vector3 scale)
    {
        _effect.transform.localScale = scale;
    }
}
