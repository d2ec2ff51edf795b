/*
 * Holds the UI references for one player row of a results list, with add-friend and report
 * buttons.
 */
using UnityEngine;

public class Cell_Result : MonoBehaviour
{
    public sylefen.TPlayer tplayer;
    public UILabel name;
    public UISprite medal;
    public UILabel kills;
    public UILabel exp;
    public UILabel gold;
    public UIImageButton addToFriendButton;
    public UIImageButton reportButton;

    public GameObject redBar;
}
