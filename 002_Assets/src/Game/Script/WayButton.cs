/*
 * Holds an index and two input handlers that take no action.
 */
using UnityEngine;

public class WayButton : MonoBehaviour
{
    public int index = 0;

    public void OnPress(bool pressed)
    {

    }

    public void OnRelease()
    {

    }
}
