/*
 * Post-login notice scene: it shows an optional reward ad, a swipeable carousel of text and image
 * notices with page dots and arrows, and an attendance panel, then hands control on via
 * OnContinue. The event panel sits on top first; closing it reveals the notice panel unless the ad
 * panel is up, and closing the ad reveals it too. _currentIndex is shared by the drag callback and
 * the arrow buttons, and HandleIndexChanged keeps dots and arrows in step with it. Notice images
 * are cached on disk per slot and invalidated by a sequence number kept in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using UnityEngine;
using UnityEngine.SceneManagement;
using sylefen;

using Random = UnityEngine.Random;

public class Scene_Notice : Scene_Base
{
    [SerializeField]
    private GameObject _newNoticePanel;

    public UIPanel adPanel;
    public UITexture adTexture;
    public UILabel noticeADButtonLabel;

    [SerializeField]
    private Panel_Indicator _indicatorPanel;

    [SerializeField]
    private GameObject _leftArrow;

    [SerializeField]
    private GameObject _rightArrow;

    [SerializeField]
    private GameObject _noticePrefab;

    [SerializeField]
    private UIScrollView _scrollView;

    [SerializeField]
    private UIGrid _grid;

    [SerializeField]
    private UICenterOnChild _centeredScrollView;

    public UIPanel eventPanel;
    public UITexture eventSprite;
    public GameObject[] marks;
    public GameObject checkMarkPrefab;

    public UITexture noticeTexture;

    /// <summary>
    /// One cell per notice in list order, so a list index equals the cell's index and the indicator
    /// index.
    /// </summary>
    private List<NoticeCell> _noticeCells = new List<NoticeCell>();
    private int _currentIndex;

    public override void Awake()
    {
        // Without the init scene loaded it jumps there and returns before base.Awake, skipping all
        // setup.
        if (GameManager.Get().isSceneInitLoaded == false)
        {
            SceneManager.LoadScene("Scene_Init");
            return;
        }
        base.Awake();

        AndroidManager.ShowBannerAd(false);
        PlayBGM(GameData.Get().themeBGM);

        LoginResult loginResult = GameManager.Get().loginResult;

        if (loginResult.noticeEvent != null)
        {
            // Hide-until value written by OnSkipReward; with the default 0 the ad shows as long as
            // the advertised package is not installed.
            double flag_time = PlayerPrefs.GetFloat("REWARD_AD_HIDE_UNTIL_2", 0f);
            double now = Utility.getTime();
            if (flag_time < now && AndroidManager.isAppInstalled(loginResult.noticeEvent.packageID) == false)
            {
                // The notice panel stays hidden while the ad is up; OnCloseReward brings it back.
                _newNoticePanel.SetActive(false);

                Utility.SetActive(adPanel, true);
                noticeADButtonLabel.text = loginResult.noticeEvent.buttonLabel;

                StartCoroutine(prepareADTexture(loginResult.noticeEvent));
            }
            // Runs whenever a notice event exists, whether or not the ad was shown.
            checkNoticeEventReward();
        }

        // Indicators are built with the same count as the cells created next, so Set(idx) and cell
        // idx refer to the same notice.
        _indicatorPanel.MakeIndicator(loginResult.notices.Count);
        InitScrollView(loginResult.notices);

        Utility.SetActive(eventPanel, true);
        refreshAttendancePanel();

        GameManager.Get().skipNotice = true;
    }

    public void refreshAttendancePanel()
    {
        LoginResult loginResult = GameManager.Get().loginResult;

        if (ResourceManager.Get().attendances.ContainsKey(GameManager.Get().CurrentAttendance))
        {
            ResourceAttendance attendance = ResourceManager.Get().attendances[GameManager.Get().CurrentAttendance];

            eventSprite.mainTexture = Utility.LoadResource<Texture2D>(string.Format(Localizer.LocalizingPath() + "ETC/{0}.png", attendance.spriteInfo.spriteName), false);
            // Size and position from the resource are applied only when the texture loaded.
            if (eventSprite.mainTexture != null)
            {
                eventSprite.width = (int)attendance.spriteInfo.size.x;
                eventSprite.height = (int)attendance.spriteInfo.size.y;
                eventSprite.transform.localPosition = attendance.spriteInfo.localPos;
            }

            // Days ticked in the current loop cycle, where a remainder of 0 means a full cycle:
            // with loop 7, day 7 gives 7, day 8 gives 1 and day 14 gives 7.
            int count = (loginResult.dayContinued % attendance.loop == 0) ? attendance.loop : loginResult.dayContinued % attendance.loop;

            for (int i = 0; i < count; i++)
            {
                // Stops when the resource defines fewer check positions than days to mark.
                if (attendance.checkPositions.Count - 1 < i)
                {
                    break;
                }

                GameObject checkMarkInstance = Instantiate(checkMarkPrefab);
                // Check marks are parented to the event panel with unit scale so the resource's
                // local positions land where its layout expects.
                checkMarkInstance.transform.SetParent(eventPanel.transform);
                checkMarkInstance.transform.localScale = new Vector3(1, 1, 1);
                checkMarkInstance.transform.localPosition = attendance.checkPositions[i];
                checkMarkInstance.SetActive(true);
            }
        }
        else
        {
            // No resource for the current attendance: a default background and the scene's fixed
            // marks, one per continued day up to marks.Length.
            eventSprite.mainTexture = Utility.LoadResource<Texture2D>(Localizer.LocalizingPath() + "ETC/event0_bg_new.png", false);

            Utility.SetActive(eventPanel, true);
            for (int i = 0; i < loginResult.dayContinued; ++i)
            {
                if (i < marks.Length)
                {
                    marks[i].SetActive(true);
                }
            }
        }
    }

    private void InitScrollView(List<TNotice> notices)
    {
        // The template is deactivated so it stays hidden; each clone is activated on its own.
        _noticePrefab.SetActive(false);

        for (int n = 0; n < notices.Count; ++n)
        {
            GameObject go = NGUITools.AddChild(_grid.gameObject, _noticePrefab);
            NoticeCell cell = go.GetComponent<NoticeCell>();

            _noticeCells.Add(cell);
            go.name = n.ToString();
            go.SetActive(true);

            TNotice notice = notices[n];
            // Type 1 is text and type 2 an image loaded asynchronously; other types still get a
            // cell, but neither init call.
            if (notice.noticeType == 1)
            {
                cell.InitText(n, notice.text, notice.linkUrl);
            }
            else if (notice.noticeType == 2)
            {
                cell.InitImage(n, notice.linkUrl);
                StartCoroutine(prepareNoticeTexture(notice, n, cell));
            }
        }

        // After a drag the view snaps to the nearest cell and that cell's index becomes current;
        // if nothing is centered the index is kept.
        _scrollView.onDragFinished = () =>
        {
            _centeredScrollView.Recenter();

            if (_centeredScrollView.centeredObject == null)
            {
                return;
            }

            NoticeCell cell = _centeredScrollView.centeredObject.GetComponent<NoticeCell>();
            _currentIndex = cell.index;
            HandleIndexChanged(cell.index);
        };

        // Initial state: first dot lit and left arrow hidden.
        HandleIndexChanged(0);
    }

    public void MoveLeft()
    {
        if (_currentIndex == 0)
        {
            return;
        }

        _currentIndex--;
        MoveTo(_currentIndex);
    }

    public void MoveRight()
    {
        // Together with the check in MoveLeft this keeps _currentIndex within 0..Count-1, so
        // MoveTo never indexes outside _noticeCells.
        if (_currentIndex >= _noticeCells.Count - 1)
        {
            return;
        }

        _currentIndex++;
        MoveTo(_currentIndex);
    }

    private void MoveTo(int idx)
    {
        _centeredScrollView.CenterOn(_noticeCells[idx].transform);
        HandleIndexChanged(idx);
    }

    private void HandleIndexChanged(int idx)
    {
        _indicatorPanel.Set(idx);
        _leftArrow.SetActive(idx != 0);
        // Arrows hide at the ends; with 3 notices, index 0 hides the left arrow and index 2 the
        // right.
        _rightArrow.SetActive(idx != _noticeCells.Count - 1);
    }

    private IEnumerator prepareADTexture(TNoticeEvent noticeEvent)
    {
        // Downloads the ad image; the resulting texture is destroyed in OnDestroy.
        WWW www = new WWW(noticeEvent.imageURL);
        yield return www;

        adTexture.mainTexture = www.texture;
        www.Dispose();
    }

    private IEnumerator prepareNoticeTexture(TNotice notice, int index, NoticeCell cell)
    {
        // Each notice slot has one cache file and one PlayerPrefs key holding the sequence number
        // of the image cached there.
        string path = string.Format("{0}/NOTICE_{1}.jpg", AssetBundleManager.get().persistentDataPath, index);
        string prefKey = string.Format("{0}_{1}", "NOTICE_IMAGE_SEQUENCE_KEY", index);

        int lastSequenceKey = PlayerPrefs.HasKey(prefKey) ? PlayerPrefs.GetInt(prefKey) : -1;
        // A missing key reads as -1, so a slot with no recorded sequence takes this branch; any
        // sequence change discards the key and the file. For example, cached sequence 4 and notice
        // sequence 5 delete both and force a download.
        if (lastSequenceKey != notice.imageSeq)
        {
            if (PlayerPrefs.HasKey(prefKey))
            {
                PlayerPrefs.DeleteKey(prefKey);
            }

            if (File.Exists(path))
            {
                File.Delete(path);
            }

            Utility.Log("Delete Notice Cache, index = " + index + ", notice sequence = " + notice.imageSeq);
        }

        string url = notice.imageUrl;
        bool cached = File.Exists(path);
        if (cached)
        {
            // A surviving cache file is read locally through a file URL instead of the remote one.
            url = string.Format("file://{0}", path);
        }

        WWW www = new WWW(url);
        yield return www;

        cell.SetImage(www.texture);
        // Asks the grid to reposition its cells now that this cell has its image.
        _grid.repositionNow = true;

        // The sequence is recorded only after a downloaded image was saved, so the key never
        // refers to a file that was not written.
        if (!cached && Utility.SaveImage(path, www.bytes))
        {
            PlayerPrefs.SetInt(prefKey, notice.imageSeq);
            Utility.Log("Notice Image New Caching, index = " + index + ", notice sequence = " + notice.imageSeq);
        }

        www.Dispose();
    }

    public void OnContinue()
    {
        SceneManager.UnloadScene("Scene_Notice");

        TutorialCheck();
        AndroidManager.ShowIOSLineAD(true);
        // Restores the banner ad hidden in Awake, then opens the lobby's name-change popup if one
        // is required.
        AndroidManager.ShowBannerAd(true);

        if (GameManager.Get().BadNameChangeNeeded)
        {
            Scene_Lobby.Get().ShowBadNameChangePopup();
        }
    }

    public void OnCustom()
    {
        Application.OpenURL(GameManager.Get().loginResult.customButtonURL);
    }

    public override void handleEvent(GameEvent e)
    {
        base.handleEvent(e);

        MyPlayer my = GameManager.Get().myPlayer;
        if (my != null)
        {
            my.handleEvent(e);
        }
    }

    public override void OnBack()
    {
        // Back closes layers in order: event panel, then ad panel, then the notice panel by
        // continuing on; with none open it asks to exit.
        if (OnBackBase()) return;

        if (Utility.IsActive(eventPanel))
        {
            OnEventConfirm();
            return;
        }
        else if (Utility.IsActive(adPanel))
        {
            OnCloseReward();
            return;
        }
        else if (Utility.IsActive(_newNoticePanel))
        {
            OnContinue();
            return;
        }

        GameManager.Get().showCustomAlert("Panel_Exit_Alert", string.Empty, (alert, result) =>
        {
            // Result 1 clears game state and closes the client connection.
            if (result == 1)
            {
                GameManager.Get().clear();
                ClientManager.Close();
            }
        }, Panel_Alert.ButtonType.NONE, null, null, false);
    }

    public void OnGetReward()
    {
        LoginResult loginResult = GameManager.Get().loginResult;
        Application.OpenURL(loginResult.noticeEvent.linkURL);
    }

    public void OnSkipReward()
    {
        this.OnCloseReward();

        // Moves the hide-until value 24*60*60 units of Utility.getTime() ahead; Save writes it out
        // at once.
        double flag_time = Utility.getTime() + 24 * 60 * 60;

        PlayerPrefs.SetFloat("REWARD_AD_HIDE_UNTIL_2", (float)flag_time);
        PlayerPrefs.Save();
    }

    public void OnCloseReward()
    {
        Utility.SetActive(adPanel, false);
        _newNoticePanel.SetActive(true);
    }

    public void OnEventConfirm()
    {
        Utility.SetActive(eventPanel, false);
        // If the ad is showing, the notice panel stays hidden until the ad is closed.
        if (!Utility.IsActive(adPanel))
        {
            _newNoticePanel.SetActive(true);
        }
    }

    public void onClickNoticeImage()
    {
        LoginResult loginResult = GameManager.Get().loginResult;
        if (!string.IsNullOrEmpty(loginResult.noticeImageLink))
        {
            Application.OpenURL(loginResult.noticeImageLink);
        }
    }

    public override void doTest()
    {
        // Sends a JOIN_EVENT packet built from fixed sample values.
        Packet p = new Packet();
        p.type = Packet.Type.JOIN_EVENT;
        JoinEvent je = new JoinEvent();
        je.name = "com.example.samplebox";
        je.deviceID = "test-deviceID-1";

        Utility.AppendValue(p, je);
        ClientManager.SendPacket(p, true);
    }

    private void TutorialCheck()
    {
        if (TutorialManager.Get().HaveToShowTutorial(GameManager.Get().currentScene))
        {
            TutorialManager.Get().ShowTutorial(GameManager.Get().currentScene);
        }
    }

    public void OnDestroy()
    {
        // The attendance texture is only unassigned, while the downloaded ad texture is destroyed.
        if (eventSprite != null && eventSprite.mainTexture != null)
        {
            eventSprite.mainTexture = null;
        }

        if (adTexture != null && adTexture.mainTexture != null)
        {
            Destroy(adTexture.mainTexture);
        }
    }
}
