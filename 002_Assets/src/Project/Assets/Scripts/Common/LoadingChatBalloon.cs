/*
 * A chat-style balloon whose Image background is resized to fit its text each time Show runs; Hide
 * only deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingChatBalloon : MonoBehaviour
{
    public Text           chat;

    private Image   background;

    public void Awake()
    {
        background = GetComponent<Image>();
    }

    public void Show(string text)
    {
        gameObject.SetActive(true);
        chat.text = text;

        // Fetches the Image again if Awake has not cached it yet.
        if (background == null || background.gameObject == null)
        {
            background = GetComponent<Image>();
        }

        // The width is the text's preferred width plus 40 units of padding, and the height is
        // fixed at 34. For example, text 100 wide gives a 140 by 34 balloon.
        background.rectTransform.sizeDelta = new Vector2(chat.preferredWidth + 40, 34);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
