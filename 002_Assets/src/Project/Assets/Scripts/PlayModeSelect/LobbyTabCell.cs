/*
 * A tab button that reports its index to the lobby scene when clicked.
 */
using UnityEngine;

public class LobbyTabCell : MonoBehaviour
{
    public UISprite background;
    public int index;
    public Scene_Lobby scene;

    public void onClick()
    {
        scene.OnClickTab(index);
    }
}
