using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines on its own object, so they go on while their owners are inactive.
/// </summary>
public class CoroutineExecuter : MonoBehaviour
{
    public void Execute(IEnumerator routine)
    {
        StartCoroutine(routine);
    }
}
