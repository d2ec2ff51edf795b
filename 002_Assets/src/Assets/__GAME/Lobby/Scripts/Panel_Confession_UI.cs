/*
 * Holds the button and text references that Panel_Confession.Init copies before destroying this
 * object.
 */
using UnityEngine;

public class Panel_Confession_UI : MonoBehaviour
{
    public UnityEngine.UI.Button acceptBtn;
    public UnityEngine.UI.Button rejectBtn;
    public UnityEngine.UI.Text content;
}
