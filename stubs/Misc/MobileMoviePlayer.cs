// Stand-in for the movie plug-in's MobileMoviePlayer MonoBehaviour (plug-in not available here); plays nothing.
using UnityEngine;

public class MobileMoviePlayer : MonoBehaviour
{
}
