/*
 * Hides its own GameObject two seconds after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Logo : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // The coroutine is started by its name string, so KillThis must keep that exact name.
        StartCoroutine("KillThis");
    }

    IEnumerator KillThis()
    {
        yield return new WaitForSeconds(2.0f);
        this.gameObject.SetActive(false);
    }
}
