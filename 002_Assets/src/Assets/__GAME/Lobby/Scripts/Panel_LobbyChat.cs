using UnityEngine;
using NGUI_Extension;
using NGUI_Extension.Particles;

public class Panel_LobbyChat : MonoBehaviour
{

}
