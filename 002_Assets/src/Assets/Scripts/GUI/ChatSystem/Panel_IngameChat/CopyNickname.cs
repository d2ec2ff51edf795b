/*
 * Copies the stored nickname into the linked input field on click, doing nothing if either is
 * empty or missing.
 */
using UnityEngine;

public class CopyNickname : MonoBehaviour 
{
    [SerializeField] private UIInput inputToCopy;
    public string nickName;

    public void OnClick()
    {
        if (Utility.IsNullOrEmpty(nickName) == false &&
            inputToCopy != null)
        {
            inputToCopy.text = nickName;
        }
    }
}
