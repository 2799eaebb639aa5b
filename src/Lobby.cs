/*
 * Drives the level-select lobby. Initialize caches the show and hide fades, wires the back button
 * and unlocks door buttons up to the last completed level. SetActive plays the matching fade and
 * toggles the back button's collider. The LoadCameraN methods raise cameraNumberPressed with their
 * fixed number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Lobby : MonoBehaviour
{
    #region CameraButtonEvents

    [SerializeField] private GameObject backButton;
    [SerializeField] private List<GameObject> doorsList;
    public event Action<int> cameraNumberPressed;
    public event Action backButtonPressed;

    private TweenAlpha fadeOut;
    private TweenAlpha fadeIn;

    private int lastCompletedLevel;

    public void Initialize(uint lastCompletedLevel)
    {
        this.lastCompletedLevel = (int)lastCompletedLevel;

        // The first TweenAlpha shows the lobby and the second hides it; the object is deactivated
        // when the hide ends.
        fadeOut = GetComponents<TweenAlpha>()[0];
        fadeIn = GetComponents<TweenAlpha>()[1];

        fadeIn.onFinished.Add(new EventDelegate(() => { gameObject.SetActive(false); }));

        // The lambda reads backButtonPressed at click time, so subscribers added after Initialize
        // are still called.
        backButton.GetComponent<UIButton>().onClick.Add(new EventDelegate(() => backButtonPressed()));
        // If the count runs past doorsList or a door lacks the components, the exception ends the
        // loop and is swallowed, leaving the earlier doors unlocked.
        try
        {
            // Unlocks LastCompletedLevel + 1 doors from index 0, e.g. a value of 2 unlocks doors
            // 0, 1 and 2. Each door's button is enabled and the second UISprite found under it is
            // hidden.
            for (int i = 0; i < (GameGlobalSettings.LastCompletedLevel + 1); i++)
            {
                doorsList[i].GetComponentInChildren<UIButton>().enabled = true;
                doorsList[i].GetComponentsInChildren<UISprite>()[1].enabled = false;
            }
        }
        catch (Exception){}
       
    }

    public void OnDoorPressedHandler(object sender,EventArgs args)
    {
       
    }

    public void SetActive(bool value)
    {
        if (value)
        {
            gameObject.SetActive(true);
            fadeOut.ResetToBeginning();
            fadeOut.PlayForward();
        }
        else
        {
            fadeIn.ResetToBeginning();
            fadeIn.PlayForward();
        }

        // The back button only takes touches while the lobby is shown.
        backButton.GetComponent<Collider2D>().enabled = value;
    }

    public void LoadCamera1()
    {
        cameraNumberPressed(1);
    }

    public void LoadCamera2()
    {
        cameraNumberPressed(2);
    }

    public void LoadCamera3()
    {
        cameraNumberPressed(3);
    }

    public void LoadCamera4()
    {
        cameraNumberPressed(4);
    }

    public void LoadCamera5()
    {
        cameraNumberPressed(5);
    }

    public void LoadCamera6()
    {
        cameraNumberPressed(6);
    }

    public void LoadCamera7()
    {
        cameraNumberPressed(7);
    }

    public void LoadCamera8()
    {
        cameraNumberPressed(8);
    }

    public void LoadCamera9()
    {
        cameraNumberPressed(9);
    }

    public void LoadCamera10()
    {
        cameraNumberPressed(10);
    }

    public void LoadCamera11()
    {
        cameraNumberPressed(11);
    }

    public void LoadCamera12()
    {
        cameraNumberPressed(12);
    }

    #endregion

}
