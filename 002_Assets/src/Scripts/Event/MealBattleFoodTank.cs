/*
 * Keeps five serialized groups of food objects and a set of bell objects, shows at most one food
 * per group and toggles bells by index. Awake gathers the five groups into one jagged array and
 * hides every bell, so SetFoods and SetBell rely on Awake having run first.
 */
using UnityEngine;

public class MealBattleFoodTank : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _foods1;

    [SerializeField]
    private GameObject[] _foods2;

    [SerializeField]
    private GameObject[] _foods3;

    [SerializeField]
    private GameObject[] _foods4;

    [SerializeField]
    private GameObject[] _foods5;

    [SerializeField]
    private GameObject[] _bells;

    private GameObject[][] _foods;

    private void Awake()
    {
        this._foods = new GameObject[][]
        {
            this._foods1,
            this._foods2,
            this._foods3,
            this._foods4,
            this._foods5
        };
        for (int i = 0; i < this._bells.Length; i++)
        {
            this._bells[i].SetActive(false);
        }
    }

    /// <summary>
    /// Only the element whose position equals value is activated and the rest of that group are
    /// hidden, so a value outside the group's range, such as -1, hides the whole group; null slots
    /// are skipped.
    /// </summary>
    public void SetFoods(int index, int value)
    {
        for (int i = 0; i < this._foods[index].Length; i++)
        {
            if (this._foods[index][i] != null)
            {
                this._foods[index][i].SetActive(i == value);
            }
        }
    }

    public void SetBell(int index, bool set)
    {
        if (this._bells[index] != null)
        {
            this._bells[index].SetActive(set);
        }
    }
}
