/*
 * Base class for each game scene: the scene manager assigns its root transform and Unity Scene,
 * drives the SceneState lifecycle and calls the hook methods, which subclasses override as needed.
 * The lookup helpers and SetVisible all work relative to the root and throw when it has not been
 * assigned yet.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public abstract class GameScene
{
  /// <summary>
  /// State order matters: HasLoaded and the manager compare with &gt;=, so every state from Loaded
  /// onward counts as loaded and Created or later gets OnDestroy; new states must keep lifecycle
  /// order.
  /// </summary>
  public enum SceneState
  {
    Unloaded,
    Loaded,
    Created,
    Started,
    FirstShowed,
  }

  public Transform transform { get; set; }
  public SceneState State { get; set; }

  public abstract void OnStart();

  public abstract void OnCreate();

  public abstract string Name { get; }

  public virtual Camera UICamera { get; private set; }

  public virtual void OnShow()
  {
  }

  public virtual void OnFirstShow()
  {
  }

  public virtual void OnHide()
  {
  }

  public Scene Scene { get; set; }

  private void CheckRootNull()
  {
    if (transform == null)
    {
      throw new System.Exception("the scene root is null!");
    }
  }

  protected GameObject Find(string path, bool logMissing = false)
  {
    CheckRootNull();
    Transform child = transform.Find(path);
    if (child == null)
    {
      throw new System.Exception(
        string.Format("can't find the GameObject: /{0}/{1}", transform.name, path));
    }
    return child.gameObject;
  }

  protected T Find<T>(string path) where T : UnityEngine.Object
  {
    CheckRootNull();
    return transform.Find<T>(path);
  }

  protected Button FindButton(string path)
  {
    CheckRootNull();
    return transform.FindButton(path);
  }

  public virtual void SetVisible(bool isVisible)
  {
    CheckRootNull();
    transform.gameObject.SetActive(isVisible);
  }

  public virtual void Update()
  {
  }

  public virtual void OnDestroy()
  {
  }

  public virtual void OnSwitchIn()
  {
  }

  public virtual void OnSwitchOut()
  {
  }

  public bool HasLoaded()
  {
    return State >= SceneState.Loaded;
  }
}
