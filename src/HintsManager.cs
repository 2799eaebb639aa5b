/*
 * Holds the ordered hint list and every HintStep, connects them to shared services once, and runs
 * hints one at a time. Initialize can regather children, then initializes the inventory pointer,
 * each hint, and each step. LaunchHint activates the first unused hint. When a required hint
 * deactivates, that hint and every hint before it are dropped from the list and onHintFinished
 * fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HintsManager : MonoBehaviour
{
    [SerializeField]
    List<Hint> hints;

    [SerializeField]
    List<HintStep> allSteps;

    [Space(10)]
    [SerializeField]
    InventoryPointer inventoryPointer;

    [Space(10)]
    public HintStep defaultLocationStep;

    /// <summary>
    /// Empty delegates as defaults let hintLaunched() and onHintFinished() be raised without null
    /// checks.
    /// </summary>
    public event Action hintLaunched = () => { };
    public event Action onHintFinished = () => { };

    public List<Hint> Hints { get { return hints; } }
    public List<HintStep> AllSteps { get { return allSteps; } }

    public bool autoGathering;

    public static HintsManager Instance { get; private set; }

    [SerializeField]
    bool isActive;

    bool isInitialiazed;
    public bool IsActive { get { return isActive; } }

    IInventory inventory;
    ILocationsManager locationsManager;

    IAdjuster adjuster;

    [SerializeField]
    GameObject stepPrefab;


    public InventoryPointer InventoryPointer
    {
        get
        {
            return inventoryPointer;
        }
    }

    public void Initialize(IAdjuster adjuster, IRatioFixer ratioFixer, IInventory inventory, ILocationsManager locationsManager, Location[] allLocations)
    {
        if (isInitialiazed)
        {
            return;
        }

        this.adjuster = adjuster;
        this.inventory = inventory;
        this.locationsManager = locationsManager;

        // Gathering runs before anything is initialized, so with autoGathering the serialized
        // lists are replaced by the current children.
        if (autoGathering)
        {
            GatherAll();
        }

        inventoryPointer.Initialize(inventory, ratioFixer, adjuster);

        foreach (var hint in hints)
        {
            hint.Initialize(adjuster, inventory, locationsManager, inventoryPointer, allSteps, allLocations, defaultLocationStep);

            // Only required hints prune the list when they finish; an optional one stays until a
            // later required hint's removal sweeps past it.
            if (!hint.IsOptional)
            {
                hint.onDeactivatedEvent += OnFinishHintHandler;
            }
        }

        foreach (var hintStep in allSteps)
        {
            // A failing step is logged by name and skipped, so the remaining steps still
            // initialize.
            try
            {
                hintStep.Initialize(adjuster, inventory, ratioFixer);
            }
            catch (Exception)
            {
                Debug.Log("Error in HintStep: " + hintStep.name);
            }
        }

        isInitialiazed = true;
    }

    public void Adjust(Vector2 size)
    {
        defaultLocationStep.Adjust(size);
    }

    void OnFinishHintHandler(object sender, EventArgs e)
    {
        if (hints.Contains((Hint)sender))
        {
            // Every hint ahead of the finished one is discarded first. Example: with [A, B, C] and
            // B finished, A and then B are removed, leaving [C].
            while ((Hint)sender != hints[0])
            {
                hints.RemoveAt(0);
            }
            hints.Remove((Hint)sender);

            onHintFinished();
            inventoryPointer.UnSubscribe();
        }
    }

    event EventHandler updateEvent = (sender, e) => { };

    public void LaunchHint()
    {
        // Takes the first unused hint; when every hint is used nothing launches.
        var hint = hints.Find(h => h.IsUsed ? false : true);
        if (hint == null)
        {
            return;
        }

        hint.SetActiveHint(true);
        isActive = true;

        // isActive returns to false when this launched hint deactivates.
        hint.onDeactivatedEvent += OnCurrentHintDeactivated;

        hintLaunched();
    }

    void OnCurrentHintDeactivated(object sender, EventArgs e)
    {
        isActive = false;
    }

//-------------Editor--------------//

    /// <summary>
    /// Найти все шаги и подсказки в текущем объекте.
    /// </summary>
    [ContextMenu("GatherAll")]
    public void GatherAll()
    {
        hints = new List<Hint>(GetComponentsInChildren<Hint>());
        allSteps = new List<HintStep>(GetComponentsInChildren<HintStep>());
        // GetComponentsInChildren returns hierarchy order, so reversing puts the last child's step
        // first.
        allSteps.Reverse();
    }

    [ContextMenu("Remove 2Dcolliders in all childs")]
    public void Remove2Dcolliders()
    {
        var colliders = GetComponentsInChildren<Collider2D>();
        foreach (var collider in colliders)
        {
            DestroyImmediate(collider);
        }
    }

    /// <summary>
    /// Перевернуть список подсказок.
    /// </summary>
    [ContextMenu("ReverseHintList")]
    public void ReverseHintList()
    {
        Hints.Reverse();
    }
}
