/*
 * Runs a coroutine on its own persistent object, then destroys that object after the coroutine
 * finishes.
 */
using System.Collections;
using UnityEngine;

public class CoroutinerInstance : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    public Coroutine ProcessWork(IEnumerator iterationResult)
    {
        return StartCoroutine(DestroyWhenComplete(iterationResult));
    }

    public IEnumerator DestroyWhenComplete(IEnumerator iterationResult)
    {
        // Waiting on the nested coroutine delays the Destroy until the work completes.
        yield return StartCoroutine(iterationResult);
        Destroy(gameObject);
    }
}
