using UnityEngine;

public class NPCDialog : MonoBehaviour
{
    public class Dialog
    {
    }
}
