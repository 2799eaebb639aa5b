/*
 * Abstract trigger base: subclasses supply the onTriggered event and may override initialization,
 * activation, per-frame and resize hooks, which otherwise do nothing.
 */
using System;
using UnityEngine;
/// <summary>
/// Базовый класс триггера
/// </summary>

public abstract class BaseTrigger : MonoBehaviour
{
    protected bool isInitialized = default;

    public abstract event Action<BaseTrigger> onTriggered;
    public virtual void Initialize() { }
    public virtual void SetActiveTrigger(bool value) { }
    protected virtual void Start() { }
    protected virtual void Update() { }
    public virtual void Adjust(Vector3 size) { }
}
