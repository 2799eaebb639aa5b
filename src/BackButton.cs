/*
 * Navigation button that runs the shared MoveButton setup and then publishes itself as the static
 * Instance, so the most recently initialized one is exposed.
 */
using System;
using TouchScript.Gestures;
using UnityEngine;

class BackButton : MoveButton
{
    #region Singleton
    public static BackButton Instance { get; private set; }
    #endregion

    #region Initialization


    public override void Initialize(Action<Location> goTolocation, IRatioFixer ratioFixer, IAdjuster adjuster)
    {
        base.Initialize(goTolocation, ratioFixer, adjuster);
        Instance = this;
    }
    #endregion
}
