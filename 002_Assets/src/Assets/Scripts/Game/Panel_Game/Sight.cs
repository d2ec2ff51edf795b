/*
 * Shows the first sightCount objects of the serialized sights list and hides the rest, redrawing
 * only when the count changes. Awake sets the count to the full length, so all show at first;
 * setting 2 with 5 sights leaves indices 0 and 1 active.
 */
using UnityEngine;

public class Sight : MonoBehaviour
{
    [SerializeField]
    private GameObject[] sights;

    private int _oldSightCount;

    private int _sightCount;

    public int sightCount
	{
		set
		{
            _sightCount = value;
		}
	}

    public void Awake()
	{
        _oldSightCount = 0;
        sightCount = sights.Length;
	}

    public void Update()
	{
		if (_sightCount == _oldSightCount)
		{
			return;
		}
        for (int i = 0; i < sights.Length; i++)
		{
			if (sights[i] != null)
			{
				sights[i].SetActive(false);
			}
		}
        for (int j = 0; j < _sightCount; j++)
		{
			if (j >= sights.Length)
			{
				break;
			}
			if (sights[j] != null)
			{
				sights[j].SetActive(true);
			}
		}
        _oldSightCount = _sightCount;
	}
}
