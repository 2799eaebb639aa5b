/*
 * Navigation button that performs the MoveButton setup and then records itself as the static
 * Instance, leaving the last initialized one exposed.
 */
using System;
using TouchScript.Gestures;
using UnityEngine;

class RightButton : MoveButton
{
    #region Singleton
    public static RightButton Instance { get; private set; }
    #endregion

    #region Initialization


    public override void Initialize(Action<Location> goTolocation, IRatioFixer ratioFixer, IAdjuster adjuster)
    {
        base.Initialize(goTolocation, ratioFixer, adjuster);
        Instance = this;
    }
    #endregion
}
