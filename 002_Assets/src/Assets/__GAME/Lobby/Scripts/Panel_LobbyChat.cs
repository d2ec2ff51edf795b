using UnityEngine;
using Unity;
using NGUI_Extension;
using NGUI_Extension.Particles;
using Definitions;

public class Panel_LobbyChat : MonoBehaviour
{

}
