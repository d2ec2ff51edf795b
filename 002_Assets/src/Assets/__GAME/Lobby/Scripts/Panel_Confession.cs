/*
 * Plays a confession animation for a post and sends the player's answer. Init either plays the
 * acceptance sequence at once for a COUPLE_ACCEPT post, or takes buttons and text from a
 * Panel_Confession_UI, wires the buttons and fades that UI in. Every path ends in
 * ShowDirectionAndEnd, which destroys the UI, plays the matching animation, sends any answer,
 * requests the post by id and destroys this object. The Scene_Lobby flag canGetCoupleAccept lets
 * an acceptance be sent only while it is false, and sending one sets it.
 */
using UnityEngine;
using System.Collections;
using System;
using sylefen;

public class Panel_Confession : MonoBehaviour
{
    private enum DirectionType
    {
        IN,
        YES,
        NO,
    }

    /// <summary>
    /// Waits matched to the In, Yes and No animator states, in seconds.
    /// </summary>
    private const float IN_PLAYTIME = 0.5f;
    private const float YES_PLAYTIME = 1.0f;
    private const float NO_PLAYTIME = 0.6f;

    public UnityEngine.UI.Button acceptBtn;
    public UnityEngine.UI.Button rejectBtn;
    public UnityEngine.UI.Text content;

    private TPost _post;
    private Panel_Confession_UI _ui;
    private Animator _animator;

    public void Init(Panel_Confession_UI ui, TPost post)
    {
        var scene = Scene_Lobby.Get();

        _post = post;
        _ui = ui;
        _animator = GetComponent<Animator>();

        if (post.type == (int)PostType.COUPLE_ACCEPT)
        {
            StartCoroutine(ShowDirectionAndEnd(DirectionType.IN));
            return;
        }
        else
        {
            _animator.SetTrigger("In");

            // The inspector references are replaced by the ones on the given UI object.
            acceptBtn = ui.acceptBtn;
            rejectBtn = ui.rejectBtn;
            content = ui.content;

            var acceptText = acceptBtn.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>();
            var rejectText = rejectBtn.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>();

            // A click starts the end sequence, which first destroys the UI object holding both
            // buttons.
            acceptBtn.onClick.AddListener(() =>
            {
                StartCoroutine(ShowDirectionAndEnd(DirectionType.YES));
                return;
            });
            rejectBtn.onClick.AddListener(() =>
            {
                StartCoroutine(ShowDirectionAndEnd(DirectionType.NO));
                return;
            });

            acceptText.text = LocalizerUtility.Localized("Accept");
            rejectText.text = LocalizerUtility.Localized("Disaccept");
            content.text = Utility.RemoveNGUISymbols(_post.fromPlayerName) + LocalizerUtility.Localized("ConfessionQuenstion");

            StartCoroutine(UIAppearance());
        }
    }

    private IEnumerator UIAppearance()
    {
        // The buttons and text appear only after the In animation time has passed.
        yield return new WaitForSeconds(IN_PLAYTIME);

        var canvasGroup = _ui.GetComponent<CanvasGroup>();

        canvasGroup.alpha = 0;

        Utility.SetActive(acceptBtn, true);
        Utility.SetActive(rejectBtn, true);
        Utility.SetActive(content, true);

        // Alpha rises by 10 per second, so the fade lasts about 0.1 s; at 60 fps each frame adds
        // about 0.17.
        while (canvasGroup.alpha < 1)
        {
            canvasGroup.alpha += 10.0f * Time.deltaTime;
            yield return null;
        }
    }

    private IEnumerator ShowDirectionAndEnd(DirectionType type)
    {
        // The coroutine runs on this component, so destroying the UI object does not stop it.
        if (_ui != null)
        {
            Destroy(_ui.gameObject);
        }

        if (type == DirectionType.IN)
        {
            _animator.SetTrigger("In");
            yield return new WaitForSeconds(IN_PLAYTIME);
            _animator.SetTrigger("Yes");
            yield return new WaitForSeconds(YES_PLAYTIME);
        }
        else if (Scene_Lobby.Get().canGetCoupleAccept == false && type == DirectionType.YES)
        {
            _animator.SetTrigger("Yes");
            yield return new WaitForSeconds(YES_PLAYTIME);
            ClientManager.SendPacket(Packet.Type.ANSWER_CONFESSION, new AnswerConfession { playerID = _post.fromPlayerID, accept = true });
            Scene_Lobby.Get().canGetCoupleAccept = true;
        }
        else if (type == DirectionType.NO)
        {
            _animator.SetTrigger("No");
            yield return new WaitForSeconds(NO_PLAYTIME);
            ClientManager.SendPacket(Packet.Type.ANSWER_CONFESSION, new AnswerConfession { playerID = _post.fromPlayerID, accept = false });
        }

        // Reached on every path, including COUPLE_ACCEPT, after any animation wait.
        ClientManager.SendPacket(Packet.Type.REQUEST_GET_POST, new RequestGetPost { postID = _post.postID });
        Destroy(gameObject);
    }
}
