using System.Collections;
using UnityEngine;

public class Coroutiner
{
    // Using Dont Destroy On Load for sample.  Should be more sophisticated to manage lifetime.
    // Can't be used in edit mode, of course.
    public static Coroutine StartCoroutine(IEnumerator iterationResult)
    {
        // Each call makes its own host object. It survives scene loads and destroys itself when
        // the coroutine ends.
        GameObject go = new GameObject("Coroutiner");
        CoroutinerInstance mb = go.AddComponent(typeof(CoroutinerInstance))
                                  as CoroutinerInstance;
        return mb.ProcessWork(iterationResult);
    }
}
