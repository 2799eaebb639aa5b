/*
 * Counts down to the next reward, shows the remaining seconds in a label each frame and raises
 * onRewardReady when the countdown ends. Showing the rewarded video is handed to the ad object
 * passed into Initialize.
 */
using System.Collections;
using UnityEngine;
using System;

public class RewardManager : MonoBehaviour {

	[SerializeField]
	private UILabel timerView;
	private float rewardDelayTime = 90;
	private float timeToNextReward;
	private admob.Admob admobInstance;

	/// <summary>
	/// Each event starts with an empty handler, so it can be raised without a null check.
	/// </summary>
	public event Action onReawrdVideoStartWatching = () => {};
	public event Action onReawrdVideoWatched = () => {};

	public event Action onTimerLaunched = () => {};
	public event Action onRewardReady = () => {};


    public void Initialize(float rewardDelayTime, admob.Admob admobInstance)
    {
	    this.rewardDelayTime = rewardDelayTime;
	    this.admobInstance = admobInstance;
	    
        LaunchTimer();
    }
	

	public void LaunchTimer()
	{
		onTimerLaunched();
		// Each call starts a separate countdown coroutine.
		StartCoroutine(CountingToNextReward());
	}
	
	private IEnumerator CountingToNextReward()
	{
		var counter = 0.0f;

		while (counter <= rewardDelayTime)
		{
			timeToNextReward = rewardDelayTime - counter;
			ViewTimeToNextReward();
			yield return null;
			counter += Time.deltaTime;
		}
		
		onRewardReady();
	}

	private void ViewTimeToNextReward()
	{
		// Rounds to whole seconds, so 89.6 is shown as 90.
		timerView.text = timeToNextReward.ToString("#0");
	}



	public void ShowRewardedVideo()
	{
		admobInstance.showRewardedVideo();
	}



	private void Update()
	{

	}

}
