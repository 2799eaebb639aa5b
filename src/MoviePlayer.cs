/*
 * Derives from MobileMoviePlayer and adds only an empty private method.
 */
using UnityEngine;

public class MoviePlayer : MobileMoviePlayer
{
	#region Test
	private void Test()
	{
		
	}
		#endregion
}
