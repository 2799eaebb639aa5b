/*
 * Holds the game's audio sources and plays them on request, gated by a single on/off flag stored
 * in PlayerPrefs under SoundsActive. Initialize must run first: it publishes Instance, loads or
 * seeds the stored flag and applies it to the background track. Turning the flag off mutes the
 * background, disables the dependent sources and stops the one-shot methods from starting anything
 * new, since they check the flag only when called.
 */
using UnityEngine;
using System;

public class SoundsManager : MonoBehaviour
{

    [ SerializeField ]
    private bool soundsActive;
    public AudioSource backGound;
    public AudioSource birdSound;
    public AudioSource breakBox;
    public AudioSource breakStuff;
    public AudioSource breakStuff2;
    public AudioSource buttonPressed;
    public AudioSource codeEnteringSuccess;
    public AudioSource cashboxOpening;
    public AudioSource coinPurchasingSuccess;
    public AudioSource digHole;
    public AudioSource dynamiteExplosion;
	public AudioSource flashlight;
	public AudioSource electricity;
    public AudioSource exitOpening;
	public AudioSource fillingWithWater;
    public AudioSource fire;
    public AudioSource fitille;
    public AudioSource flushing;
    public AudioSource hintActivated;
    public AudioSource locked;
    public AudioSource metalBreaking;
    public AudioSource opening;
    public AudioSource pickupItem;
    public AudioSource pouringWater;
    public AudioSource safeOpening;
    public AudioSource screwing;
    public AudioSource selectItem;
    public AudioSource slots;
    public AudioSource steaming;
    public AudioSource walk;
    public AudioSource walveWithWater;
    public AudioSource woodenStuffOpening;
    public AudioSource[] terminalSounds;
    public AudioSource[] randomSounds1;
    /// <summary>
    /// Every source here is enabled or disabled together with the flag by the SoundsActive setter.
    /// </summary>
    public AudioSource[] dependentAudioSources;
    /// <summary>
    /// Filled in the inspector; GenerateAudioGameobjects makes a child for each clip.
    /// </summary>
    [ SerializeField ]
    private AudioClip[] clipsToCreate;

    [Space( 10 ) ]
    public bool backGoundOnAwake    = true;

    public static SoundsManager Instance { get; private set; }


    public EventHandler updateEvent = delegate { };

#region Generate Game Objects
    [ ContextMenu( "GenerateAudioGameobjects" ) ]
    public void GenerateAudioGameobjects()
    {
        // Each run adds a new child with an AudioSource for each clip, named after that clip, and
        // children from earlier runs are kept.
        foreach( var AC in clipsToCreate )
        {
            var go          = NGUITools.AddChild( gameObject );
            go.name         = AC.name;
            var audioSource = go.AddComponent<AudioSource>();
            audioSource.clip = AC;
        }
    }
#endregion

    public void Initialize()
    {
        Instance = this;
        // On first run the inspector value becomes the saved choice; afterwards the saved choice
        // wins. Both go through the setter, which also mutes and disables dependents.
        if( !PlayerPrefs.HasKey( "SoundsActive" ) )
        {
            SoundsActive = soundsActive;
        }
        else
        {
            // Convert.ToBoolean maps any nonzero stored int to true, so 0 means off and 1, as
            // written by the setter, means on.
            SoundsActive = Convert.ToBoolean( PlayerPrefs.GetInt( "SoundsActive" ) );
        }
        BackGound();
    } 

    public bool SoundsActive
    {
        get { return soundsActive; }

        set 
        { 
            soundsActive = value;
            // Every assignment is saved at once, including the one made by Initialize.
            PlayerPrefs.SetInt( "SoundsActive", Convert.ToInt32( soundsActive ) );
            backGound.mute = !value;
            foreach( var item in dependentAudioSources )
                item.enabled = value;
        }
    }

    /// <summary>
    /// Only mutes or unmutes; it neither starts nor stops the track.
    /// </summary>
    public void BackGound() { backGound.mute = !SoundsActive; }

    public void BackGoundLaunch()
    {
        // The track is started even when sounds are off and is simply muted, so turning sounds on
        // later makes it audible without restarting it.
        backGound.Play();
        BackGound();
    }
    /// <summary>
    /// Each one-shot method checks soundsActive at call time and calls Play on its source, which
    /// restarts that source if it is already playing.
    /// </summary>
    public void BirdSound() { if ( soundsActive ) birdSound.Play(); }

    public void ButtonPressed() { if ( soundsActive ) buttonPressed.Play(); }

    public void BreakBox() { if ( soundsActive ) breakBox.Play(); }

    public void BreakStuff() { if ( soundsActive ) breakStuff.Play(); }

    public void BreakStuff2() { if ( soundsActive ) breakStuff2.Play(); }

    public void CashboxOpening() { if ( soundsActive ) cashboxOpening.Play(); }

    public void CodeEnteringSuccess() { if ( soundsActive ) codeEnteringSuccess.Play(); }

    public void CoinPurchasingSuccess() { if ( soundsActive ) coinPurchasingSuccess.Play(); }

    public void DigHole() { if ( soundsActive ) digHole.Play(); }

    public void Electricity() { if ( soundsActive ) electricity.Play(); }

    public void Explotion()
    {
        if ( soundsActive ) dynamiteExplosion.Play();
    }

    public void Fire() { if ( soundsActive ) fire.Play(); }

    public void Fitille() { if ( soundsActive ) fitille.Play(); }

	public void Flashlight() { if ( soundsActive ) flashlight.Play(); }

    public void Flushing() { if ( soundsActive ) flushing.Play(); }

    public void HintActivated() { if ( soundsActive ) hintActivated.Play(); }

    public void Locked() { if ( soundsActive ) locked.Play(); }

    public void MetalBreaking()
    {
        if ( soundsActive ) metalBreaking.Play();
    }

    public void Opening() { if ( soundsActive ) opening.Play(); }

    public void PickupItem() { if ( soundsActive ) pickupItem.Play(); }
         
    public void PouringWater() { if ( soundsActive ) pouringWater.Play(); }

    public void SafeOpening() { if ( soundsActive ) safeOpening.Play(); }

    public void Screwing() { if ( soundsActive ) screwing.Play(); }

    public void SelectItem() { if ( soundsActive ) selectItem.Play(); }

    public void Slots() { if( soundsActive ) slots.Play(); }

    public void Steaming() { if( soundsActive ) steaming.Play(); }

    public void Walk() { if( soundsActive ) walk.Play(); }

    public void WalveWithWater() { if( soundsActive ) walveWithWater.Play(); }

    public void WoodenStuffOpening() { if( soundsActive ) woodenStuffOpening.Play(); }

    public void PlayRandom1()
    {
        // Random.Range with int arguments excludes the upper bound, so with 4 sources the index is
        // 0 to 3.
        if( soundsActive ) randomSounds1[UnityEngine.Random.Range( 0, randomSounds1.Length )].Play();
    }

    [ ContextMenu( "LocalSoundsStateToGlobal" ) ]
    public void OnOffSound()
    {
        // Saves the current field without going through the setter, so a value changed in the
        // inspector is stored while mute and the dependent sources are left as they are.
        PlayerPrefs.SetInt( "SoundsActive", Convert.ToInt32( soundsActive ) );
    }
}
