/*
 * Rescales the hint effect's transform through RatioFixer at start and through
 * AdvertiesmentManager on each onAdjusting. SetHands, run from the context menu, rebuilds the
 * hands list.
 */
using UnityEngine;
using System.Collections.Generic;
using DORMETRO.Common;
using DORMETRO.HighExposedAlarmWithHints;

public class Tutorial : MonoBehaviour
{
    public List<Hand> hands;
    public ShopWindow statusWindow;
    public DoubleTapListener doubleTapListener;
    public HintEffect effect;

    private void Start()
    {
        Initialize();
    }

    private void Initialize()
    {
        foreach( var hand in hands )
        {
        }

        AdvertiesmentManager.Instance.onAdjusting += Adjust;

        RatioFixer.Instance.Adjust( effect.transform );
    }

    private void Adjust( Vector2 size )
    {
        AdvertiesmentManager.Instance.Adjust( effect.transform, size );
    }

    [ContextMenu( "Set hands" )]
    public void SetHands()
    {
        hands = new List<Hand>();
        // Replaces the previous list, and GetComponentsInChildren without arguments skips inactive
        // children.
        foreach( var hand in GetComponentsInChildren<Hand>() )
        {
            hands.Add( hand );
        }
    }
}
