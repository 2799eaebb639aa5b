using System;
using UnityEngine;
using UnityEngine.Events;
/// <summary>
/// Базовый класс головоломки
/// </summary>

public abstract class BasePuzzle : MonoBehaviour
{
    /// <summary>
    /// Вызывается при включении головоломки
    /// </summary>
    public event Action<BasePuzzle> onEnablePuzzleEvent = (a) => { };
    /// <summary>
    /// Вызывается при выключении головоломки
    /// </summary>
    public event Action<BasePuzzle> onDisablePuzzleEvent = (a) => { };

    /// <summary>
    /// Включать ли головоломку сразу после начала
    /// </summary>
    public bool setActiveAfterStart = true;

    protected bool isInitialized = default;
    protected IRatioFixer ratioFixer;
    protected IAdjuster adjuster;

    public UnityEvent onSolved;

    /// <summary>
    /// Включает/выключает партрон
    /// </summary>
    /// <param name="value">Параметр включить/выключить</param>
    public abstract void SetActivePuzzle(bool value);

    /// <summary>
    /// Инициализация партрона
    /// </summary>
    /// <param name="ratioFixer">Сервис для UI</param>
    /// <param name="adjuster">Сервис для адаптации</param>
    public virtual void Initialize(IRatioFixer ratioFixer, IAdjuster adjuster)
    {
        // A repeated call keeps the first services and ignores the new arguments.
        if (isInitialized) return;
        this.ratioFixer = ratioFixer;
        this.adjuster = adjuster;
        isInitialized = true;
    }

    /// <summary>
    /// Событие для включения головоломки
    /// </summary>
    protected virtual void EnablePuzzle()
    {
        // Both events start with a no-op handler, so they can be raised without a null check.
        onEnablePuzzleEvent(this);
    }

    /// <summary>
    /// Событие для выключения головоломки
    /// </summary>
    protected virtual void DisablePuzzle()
    {
        onDisablePuzzleEvent(this);
    }

    /// <summary>
    /// Default does nothing; subclasses override to react to screen size changes.
    /// </summary>
    public virtual void Adjust(Vector2 size) { }

    public virtual void ClearOnSolved() { }
}
