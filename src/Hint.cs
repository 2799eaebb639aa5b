/*
 * Runs one hint across locations. Each location maps to the hint step shown there, with a default
 * step as fallback, and the visible step follows location changes while the hint is active. When a
 * step needs an inventory item, the inventory pointer directs the player to it until that item is
 * selected. Choosing something else afterwards points to it again. Initialize must run before any
 * other call, and deactivating or finishing marks the hint used and raises its events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Hint : MonoBehaviour
{
	[SerializeField]
	private List<HintStep> startSteps;

	private List<HintStep> allSteps;

	[Space(10f)]
	[SerializeField]
	public bool isOptional;

	[SerializeField]
	private bool isUsed;

	[SerializeField]
	private bool isActive;

	private Dictionary<Location, HintStep> currentSteps;

	private HintStep defaultStep;

	private InventoryPointer inventoryPointer;

	private ILocationsManager locationsManager;

	private IInventory inventory;

	public List<HintStep> StartSteps
	{
		get
		{
			return this.startSteps;
		}
	}

	public bool IsActive
	{
		get
		{
			return this.isActive;
		}
	}

	public bool IsUsed
	{
		get
		{
			return this.isUsed;
		}
		private set
		{
		}
	}

	public bool IsOptional
	{
		get
		{
			return this.isOptional;
		}
		private set
		{
		}
	}

	public event EventHandler onDeactivatedEvent = delegate(object sender, EventArgs e)
	{
	};

	public event Action onFinish = delegate()
	{
	};

	public void Initialize(IAdjuster adjuster, IInventory inventory, ILocationsManager locationsManager, InventoryPointer inventoryPointer, List<HintStep> allSteps, Location[] allLocations, HintStep defaultStep)
	{
		this.defaultStep = defaultStep;
		this.locationsManager = locationsManager;
		this.inventory = inventory;
		this.inventoryPointer = inventoryPointer;
		this.allSteps = allSteps;
		this.currentSteps = new Dictionary<Location, HintStep>();
		foreach (Location location in allLocations)
		{
			this.currentSteps.Add(location, defaultStep);
		}
		// Start steps replace the default for their locations, and a later start step for the same
		// location wins.
		foreach (HintStep current in this.startSteps)
		{
			this.currentSteps[current.Location] = current;
		}
	}

	public void SetStep(HintStep step)
	{
		this.currentSteps[step.Location] = step;
		if (this.isActive)
		{
			this.OnLocationChangeHandler(step.Location);
		}
	}

	public void OnLocationChangeHandler(Location location)
	{
		// Hides every step and the default first, so only the chosen step ends up shown. A failure
		// on one step is logged and the rest are still hidden.
		foreach (HintStep current in this.allSteps)
		{
			try
			{
				current.SetActiveStep(false, false);
				this.defaultStep.SetActiveStep(false, false);
			}
			catch (Exception)
			{
				UnityEngine.Debug.Log("Error in OnLocationChangeHandler: " + current.name);
			}
		}
		if (this.inventoryPointer.IsActive)
		{
			this.inventoryPointer.SetActive(false, null);
		}
		// Indexing throws when the location was not given to Initialize, unless SetStep added it.
		if (this.currentSteps[location].requaredItem == null)
		{
			this.currentSteps[location].SetActiveStep(true, false);
		}
		else
		{
			if (this.inventory.SelectedItem == this.currentSteps[location].requaredItem)
			{
				this.currentSteps[location].SetActiveStep(true, false);
			}
			else
			{
				// When the wrong item is selected, the step stays hidden and the pointer shows the
				// required item instead.
				this.inventoryPointer.SetActive(true, this.currentSteps[location].requaredItem);
			}
			// Removed first, so repeated calls keep a single subscription.
			this.inventoryPointer.onRightItemSelected -= this.OnRightItemSelected;
			this.inventoryPointer.onRightItemSelected += this.OnRightItemSelected;
		}
	}

	private void OnRightItemSelected()
	{
		this.inventory.itemChangesEvent -= this.OnWrongItemSelected;
		this.inventory.itemChangesEvent += this.OnWrongItemSelected;
		this.inventoryPointer.onRightItemSelected -= this.OnRightItemSelected;
		this.inventoryPointer.SetActive(false, null);
		// Re-entering the handler finds the required item selected if the inventory reports it and
		// shows the step; the wrong-item watch then catches a later change.
		this.OnLocationChangeHandler(this.locationsManager.CurrentLocation);
	}

	public void OnWrongItemSelected(Item item)
	{
		// Only a change away from the required item restarts the pointer, so reselecting the same
		// item is ignored.
		if (item != this.currentSteps[this.locationsManager.CurrentLocation].requaredItem)
		{
			this.inventory.itemChangesEvent -= this.OnWrongItemSelected;
			this.OnLocationChangeHandler(this.locationsManager.CurrentLocation);
		}
	}

	public void SetActiveHint(bool value)
	{
		if (value)
		{
			this.locationsManager.locationChangesEvent += this.OnLocationChangeHandler;
			// The current location is shown at once rather than at the next location change.
			this.OnLocationChangeHandler(this.locationsManager.CurrentLocation);
			this.isActive = true;
		}
		else
		{
			this.locationsManager.locationChangesEvent -= this.OnLocationChangeHandler;
			// Hides only the current location's step, passing true where the location handler
			// passes false.
			this.currentSteps[this.locationsManager.CurrentLocation].SetActiveStep(false, true);
			this.inventory.itemChangesEvent -= this.OnWrongItemSelected;
			this.inventoryPointer.onRightItemSelected -= this.OnRightItemSelected;
			this.isActive = false;
			this.isUsed = true;
			this.inventoryPointer.SetActive(false, null);
			this.onDeactivatedEvent(this, null);
		}
	}

	public void FinishHint()
	{
		this.locationsManager.locationChangesEvent -= this.OnLocationChangeHandler;
		this.currentSteps[this.locationsManager.CurrentLocation].SetActiveStep(false, true);
		// Each removal drops a single subscription; the handlers are subscribed at most once, so
		// these passes leave none attached.
		for (int i = 0; i < 10; i++)
		{
			try
			{
				this.inventory.itemChangesEvent -= this.OnWrongItemSelected;
			}
			catch
			{
			}
			try
			{
				this.inventoryPointer.onRightItemSelected -= this.OnRightItemSelected;
			}
			catch
			{
			}
		}
		this.isActive = false;
		this.isUsed = true;
		this.inventoryPointer.SetActive(false, null);
		this.onDeactivatedEvent(this, null);
		// Raised after the deactivation event, so finish handlers run after deactivation handlers.
		this.onFinish();
	}
}
