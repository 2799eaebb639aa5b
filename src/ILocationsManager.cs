using System;
using System.Collections.Generic;

/// <summary>
/// What hints and the scene builder see of the locations manager.
/// </summary>
public interface ILocationsManager
{
    event Action<Location> locationChangesEvent;
    event Action<uint> levelCompleted;

    Location CurrentLocation { get; }

    Dictionary<string, byte[]> GetState();

    void SetState(Dictionary<string, byte[]> states);
}
