/*
 * Owns a level's locations and interactable objects. Initialize runs only once: it optionally
 * gathers both lists from children, initializes every location and subscribes to its navigation
 * event, and deactivates them all. It then activates the start location, gives the interactable
 * objects the selected-item getter, ratio fixer and adjuster, and shows the start location.
 * Navigation swaps which location is shown and raises locationChangesEvent. GetState and SetState
 * save and restore interactable objects keyed by ID, storing only those that differ from their
 * default state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Manges locations and all objects ,also contains ID and State fields
/// </summary>
public class LocationsManager : MonoBehaviour, ILocationsManager
{
    public event Action<Location> locationChangesEvent = delegate { };
    public event Action onLocationSwitching = delegate { };

    public static LocationsManager Instance { get; private set; }

    public Location CurrentLocation
    {
        get { return currentLocation; }
    }

    public List<Location> Locations
    {
        get { return locations; }
    }

    [SerializeField] private Location startLocation;
    private Location currentLocation;

    public List<InteractableObject> InteractableObjects
    {
        get { return interactableObjects; }
    }

    [SerializeField]
    private List<Location> locations;
    [SerializeField]
    private List<InteractableObject> interactableObjects;

    public event Action<uint> levelCompleted;

    [Space(10)]
    [SerializeField]
    private uint levelNumber;

    public uint LevelNumber
    {
        get { return levelNumber; }
    }

    [Space(10)]
    public bool addAllIOsInChilds = true;

    private bool isInitialiazed;

    private ILogger logger;

    public void Initialize(
        Func<Item> getSelectedItem,
        IRatioFixer rationFixer,
        IAdjuster adjuster,
        ILogger logger)
    {
        if (isInitialiazed)
        {
            return;
        }

        this.logger = logger;

        if (addAllIOsInChilds)
        {
            GatherInteractableObjects();
            GatherLocationsInChildrens();
        }

        foreach (var location in locations)
        {
            location.Initialize();
            location.goToLocationEvent += GoToLocationHandler;
            // All locations are switched off first so that only the start location ends up active.
            location.gameObject.SetActive(false);
        }

        startLocation.gameObject.SetActive(true);

        currentLocation = startLocation;
        Instance = this;

        foreach (var io in interactableObjects)
        {
            io.Initialize(getSelectedItem, rationFixer, adjuster);
        }

        // Shown only after the objects are initialized, so they are set up when the location
        // appears.
        startLocation.SetActiveLocation(true);
        isInitialiazed = true;
    }

    /// <summary>
    /// Only records the location and notifies listeners; nothing is shown or hidden.
    /// </summary>
    public void SetCurrentLocation(Location location)
    {
        currentLocation = location;
        locationChangesEvent(location);
    }

    public void GoToLocation(Location destination)
    {
       // The old location starts hiding before the field moves, and the destination object is
       // activated before its fade plays.
       currentLocation.SetActiveLocation(false);
       currentLocation = destination;

       destination.gameObject.SetActive(true);
       destination.SetActiveLocation(true);
       locationChangesEvent(currentLocation);
       onLocationSwitching();
    }

    /// <summary>
    /// Unlike GoToLocation, this leaves currentLocation, the destination's active flag and
    /// onLocationSwitching untouched.
    /// </summary>
    private void GoToLocationHandler(Location currentLocation, Location destinationLocation)
    {
        currentLocation.SetActiveLocation(false);
        destinationLocation.SetActiveLocation(true);
        locationChangesEvent(destinationLocation);
    }

    #region ILocationsManager

    public Dictionary<string, byte[]> GetState()
    {
        var dict = new Dictionary<string, byte[]>();

        // An object counts as changed when its state bytes differ in length or in any byte from
        // DefaultState, e.g. {1,0} against {1,1}; unchanged objects are left out.
        var changedIOs = interactableObjects.FindAll(x => !x.DefaultState.SequenceEqual(x.GetState()));
        foreach (var io in changedIOs)
        {
            // Dictionary.Add throws if two changed objects share an ID.
            dict.Add(io.ID, io.GetState());
        }

        return dict;
    }

    public void SetState(Dictionary<string, byte[]> states)
    {
        foreach (var state in states)
        {
            try
            {
                // A key with no matching object makes Find return null; the resulting exception is
                // caught and logged with the key, so the remaining entries still apply.
                interactableObjects.Find(io => io.ID == state.Key).SetState(state.Value);
            }
            catch (Exception)
            {
                Debug.Log("Found key duplicate : " + state.Key);
            }
        }
    }

    #endregion

    public void CompleteLevel()
    {
        levelCompleted(levelNumber);
    }

    public Location[] AllLocations
    {
        get { return GetComponentsInChildren<Location>(true); }
    }

    [ContextMenu("FindSame")]
    public void FindSame()
    {
        foreach (var io in interactableObjects)
        {
            // Each member of a shared-ID group is logged once per member, e.g. two objects sharing
            // an ID print both names twice.
            var query = interactableObjects.FindAll(x => io.ID == x.ID);
            if (query.Count > 1)
            {
                foreach (var same in query)
                {
                    Debug.Log(same.name);
                }
            }
        }
    }

    [ContextMenu("GatherLocationsInChildrens")]
    public void GatherLocationsInChildrens()
    {
        // Rebuilt from scratch, including inactive children.
        this.locations.Clear();
        var locations = GetComponentsInChildren<Location>(true);

        foreach (var location in locations)
        {
            this.locations.Add(location);
        }
    }

     [ContextMenu("GatherInteractableObjectsInChildrens")]
    public void GatherInteractableObjects()
    {
        // Appends to the serialized list rather than replacing it, and Distinct then removes
        // entries that compare equal, such as a child that was already listed.
        interactableObjects.AddRange(GetComponentsInChildren<InteractableObject>(true));
        interactableObjects = interactableObjects.Distinct().ToList();
    }
}
