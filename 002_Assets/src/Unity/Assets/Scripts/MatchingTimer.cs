using UnityEngine;

public class MatchingTimer : MonoBehaviour
{
}
