/*
 * A component whose Start and Update hooks are empty and do nothing.
 */
using UnityEngine;

public class ListenerTapjoy : MonoBehaviour
{
	
    // Use this for initialization  
    void Start()
    {
    }

    // Update is called once per frame  
    void Update()
    {

    }
}
