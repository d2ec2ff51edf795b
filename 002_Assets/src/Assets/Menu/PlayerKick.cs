/*
 * Forwards a kick button click to the game scene as an observer kick or a player kick, chosen by
 * the flag, passing the stored index.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerKick : MonoBehaviour
{
    public int index;
    public bool observer;
    public PlayerKick()
    {

    }
    public void OnClickButton()
    {
        // The flag decides which scene handler gets the same index.
        if (observer)
        {
            Scene_Game.Get().OnClickObserverKick(index);
        }
        else
        {
            Scene_Game.Get().OnClickPlayerKick(index);
        }
    }
}
