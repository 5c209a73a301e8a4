/*
 * Caches the Controller from the same object in Start; Update is empty.
 */
using UnityEngine;

public class SoundsSouces : MonoBehaviour
{
    private Controller Controller;

    void Start()
    {
        Controller = GetComponent<Controller>();
    }

    void Update()
    {
        
    }
}
