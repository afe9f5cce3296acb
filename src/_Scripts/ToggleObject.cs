/*
 * Finds a scene object by name and flips its active state each time Toggle is called.
 */
using UnityEngine;

public class ToggleObject : MonoBehaviour
{
    public string gameObjectName;

    public GameObject gObject;

    public ToggleObject()
    {

    }

    void Start()
    {
        gObject = GameObject.Find(gameObjectName);
    }

    void Toggle()
    {
        // GameObject.Find skips inactive objects, so the lookup is retried only while nothing is
        // cached.
        if(gObject == null) gObject = GameObject.Find(gameObjectName);
        if (gObject != null)
        {
            gObject.SetActive(!gObject.activeSelf);
        }
    }
}
