/*
 * Collection browsing scene. It builds a centered horizontal list of collection cells with a -1
 * placeholder at the front. It tracks which cell is centered and only opens the info popup for
 * that cell. It records per-player collection completion in PlayerPrefs so the first open after
 * completing a collection plays a reveal animation. The static methods let other scenes, such as
 * the lobby, ask whether any completion is still waiting to be shown.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Scene_Collection : Scene_Base {
    [SerializeField]
    UILabel _description;
    [SerializeField]
    UIDraggablePanel2 _scrollView;
    [SerializeField]
    UICenterOnChild _centeredScrollView;

    CollectionCell _currCell;

    /// <summary>
    /// Index of the last description text shown, so ChangeMainDesc never repeats it twice in a row;
    /// -1 allows any first pick.
    /// </summary>
    int _lastDesc = -1;

    [SerializeField]
    Panel_CollectionInfo _infoPanel;
    [SerializeField]
    Panel_GetCollectionAnimation _animationPanel;

    [SerializeField]
    GameObject _panelBottom;

    public override void Awake() {
        // Without the init scene loaded, the scene redirects to Scene_Init and skips its own
        // setup, including base.Awake.
        if (!GameManager.Get().isSceneInitLoaded) {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_Init");
            return;
        }
        base.Awake ();
        AndroidManager.ShowBannerAd(false);

        if (GameManager.Get().showSnow) {
            ShowBackgroundParticle(true);  
        }        
    }

	/// <summary>
	/// The list is built, nudged 200 units left and re-centered. The centered cell then gets the
	/// highlighted frame "frame_g"; the others keep "frame_s".
	/// </summary>
	private void Start () {
        base.Start();

        InitScrollView();
        _scrollView.MoveRelative(new Vector3(-200.0f, 0.0f, 0.0f));
        _centeredScrollView.Recenter();

        _currCell = _centeredScrollView.centeredObject.GetComponent<CollectionCell>();
        _currCell.frame.spriteName = "frame_g";

        ChangeMainDesc();

        // During the tutorial the bottom panel is hidden until the TUTORIAL_FINISHED event shows
        // it again.
        if (TutorialManager.Get().HaveToShowTutorial(this)) {
            _panelBottom.SetActive(false);
            TutorialManager.Get().ShowTutorial(this);
        }
	}

    /// <summary>
    /// The placeholder with ID -1 is put at index 0 before excluded collections are removed. The
    /// list callback then fills each cell by index. A cell whose collection cannot be found stops
    /// after cell.Init, leaving only the badge and visibility set.
    /// </summary>
    private void InitScrollView() {
        InitFinishCallback();
        List<ResourceCollection> collections = new List<ResourceCollection>(ResourceManager.Get().collections.Values);

        ResourceCollection emptyCollection = new ResourceCollection(-1);
        collections.Insert(0, emptyCollection);
        collections.RemoveAll((collection => {
            return collection.isExcluded;
        }));

        _scrollView.RemoveAll();
                
        Utility.SetActive(_scrollView, true);
        _scrollView.Init(collections.Count, (listItem, index) => {
            ResourceCollection curResult = collections[index];
            CollectionCell cell = listItem.Target.GetComponent<CollectionCell>();
            cell.Init(this, curResult.id, _scrollView);

            ResourceCollection collection = ResourceManager.Get().GetCollectionById(curResult.id);
            if (collection == null) return;

            UITexture _completeMark = cell.completeMark;
            UI2DSprite _originImage = cell.originImage;
            GameObject _sprites = cell.sprites;
            UISprite _frame = cell.frame;
            UILabel _title = cell.title;
            List<UISprite> _blinders = cell.blinders;
            
            _originImage.sprite2D = GetSprite(curResult.spriteName);
            _originImage.MakePixelPerfect();
            
            _frame.spriteName = "frame_s";
            
            _title.text = curResult.name;

            List<ResourceCollection.Skin> skins = curResult.skins;
            int countOfPlayerSkin = 0;
            // One blinder per unowned skin is added under the cell and recorded in the cell's
            // list, so CollectionCell.Init can destroy it on the next fill. The complete badge
            // shows only when every skin is owned.
            for (int i = 0; i < skins.Count; i++) {
                if (!GameManager.Get().myPlayer.hasInfiniteItem(skins[i].itemID)) {
                    // 블라인더

                    string spriteName = skins[i].blinderSpriteName;
                    
                    UISprite sprite = NGUITools.AddChild<UISprite>(_sprites);

                    GameObject atlasObject = Utility.LoadResource<GameObject>("Data/Sprites/Collections/Collection_Blinder_" + curResult.id + ".prefab", true);
                    sprite.atlas = atlasObject.GetComponent<UIAtlas>();
                    sprite.spriteName = skins[i].blinderSpriteName;
                    sprite.depth = 2;

                    sprite.SetDimensions(1024, 600);
                    _blinders.Add(sprite);
                }
                else {
                    countOfPlayerSkin++;
                }
            }
            if (countOfPlayerSkin == skins.Count) {
                Utility.SetActive(_completeMark, true);
            } else {
                Utility.SetActive(_completeMark, false);
            }
        }, false);
    }
    

    /// <summary>
    /// After a drag, the list re-centers and updates the current cell. If that cell has ID 0, the
    /// list is moved 400 units right for a cell named "last rect", otherwise 400 left, and
    /// re-centered again. All frames are then reset and only the current cell highlighted.
    /// </summary>
    private void InitFinishCallback() {
        _scrollView.onDragFinished = (() => {
            _centeredScrollView.Recenter();
            _currCell = _centeredScrollView.centeredObject.GetComponent<CollectionCell>();
            if (_currCell.collectionID == 0) {
                if (_currCell.name == "last rect") {
                    _scrollView.MoveRelative(new Vector3(+400.0f, 0.0f, 0.0f));
                } else {
                    _scrollView.MoveRelative(new Vector3(-400.0f, 0.0f, 0.0f));
                }
                _centeredScrollView.Recenter();
                _currCell = _centeredScrollView.centeredObject.GetComponent<CollectionCell>();
            }

            CollectionCell[] cells = _scrollView.GetComponentsInChildren<CollectionCell>();
            for (int i = 0; i < cells.Length; i++) {
                cells[i].frame.spriteName = "frame_s";
            }

            _currCell.frame.spriteName = "frame_g";
        });
    }

    /// <summary>
    /// Clicks on cells other than the centered one, or on the -1 placeholder, are ignored. A newly
    /// completed collection is marked CompletePlayed before its animation starts, so it plays only
    /// once.
    /// </summary>
    public void ShowInfo(int collectionId) {
        if (collectionId != _currCell.collectionID || collectionId == -1) return;

        if (IsNewComplete(collectionId)) {
            string key = "COLLECTION_NEW_COMPLETE_" + GameManager.Get().myPlayer.id + "_" + collectionId;
            PlayerPrefs.SetInt(key, (int)DirectionStatus.CompletePlayed);
            ShowAnimation(collectionId);
        }
        else {
            ShowInfoPost(collectionId);
        }
    }

    public void ShowInfoPost(int collectionId) {
        ResourceCollection collection = ResourceManager.Get().GetCollectionById(collectionId);
            
        Utility.SetActive(_infoPanel, true);
        _infoPanel.Init(this, collection);

    }

    public void ShowAnimation(int collectionId) {
        ResourceCollection collection = ResourceManager.Get().GetCollectionById(collectionId);
        Utility.SetActive(_animationPanel, true);
        _animationPanel.Init(this, collection);
    }

    /// <summary>
    /// Random.Next is non-negative, so the pick is 0..4. The loop redraws while it equals the last
    /// pick, e.g. after 3 it keeps drawing until it gets 0, 1, 2 or 4.
    /// </summary>
    public void ChangeMainDesc() {
        System.Random random = new System.Random();

        int descriptionN = random.Next() % 5;
        while (_lastDesc == descriptionN) {
            descriptionN = random.Next() % 5;
        }
        _lastDesc = descriptionN;

        UITypeTextUtility.TypeText(_description, LocalizerUtility.Localized("Scene_Collection_text" + descriptionN));
    }

    public void SkipTypeTextEffect()
    {
        UITypeTextUtility.SkipTypeText(_description);
    }

    /// <summary>
    /// True only when the stored status is CompleteNotPlay; a missing key counts as NotComplete.
    /// </summary>
    static bool IsNewComplete(int collectionId) {
        string key = string.Format("{0}_{1}_{2}", "COLLECTION_NEW_COMPLETE", GameManager.Get().myPlayer.id, collectionId);
        return PlayerPrefs.GetInt(key, (int)DirectionStatus.NotComplete) == (int)DirectionStatus.CompleteNotPlay;
    }

    /// <summary>
    /// Keys use the list position plus one, not the collection ID. Once any key already exists,
    /// which includes the current one since the flag is set before the check, a newly completed
    /// collection without a key gets CompleteNotPlay. With no keys at all, completions are stored
    /// as CompletePlayed and get no animation. An existing NotComplete turns into CompleteNotPlay
    /// on completion, and any incomplete collection is reset to NotComplete.
    /// </summary>
    static void UpdateCompleteStatus() {
        List<ResourceCollection> collections = new List<ResourceCollection>(ResourceManager.Get().collections.Values);
        MyPlayer player = GameManager.Get().myPlayer;

        bool foundCompleteBefore = false;

        for (int i = 0; i < collections.Count; i++) {
            string key = "COLLECTION_NEW_COMPLETE_" + GameManager.Get().myPlayer.id + "_" + (i + 1);
            List<ResourceCollection.Skin> skins = collections[i].skins;
            bool haveAll = true;
            
            for (int j = 0; j < skins.Count; j++) {
                if (!player.hasInfiniteItem(skins[j].itemID)) {
                    haveAll = false;
                    break;
                }
            }

            if (PlayerPrefs.HasKey(key)) {
                foundCompleteBefore = true;
            }            

            if (haveAll) {
                
                if (!PlayerPrefs.HasKey(key)) {
                    PlayerPrefs.SetInt(key, (foundCompleteBefore ? (int)DirectionStatus.CompleteNotPlay : (int)DirectionStatus.CompletePlayed));                    
                }

                if (PlayerPrefs.GetInt(key) == (int)DirectionStatus.NotComplete) {
                    PlayerPrefs.SetInt(key, (int)DirectionStatus.CompleteNotPlay);
                }
            } else {
                PlayerPrefs.SetInt(key, (int)DirectionStatus.NotComplete);   
            }
        }
    }

    /// <summary>
    /// Refreshes the stored statuses first, then reports true if any position 1..count has a
    /// completion not yet shown.
    /// </summary>
    public static bool DoesLobbyNoticeOn()
    {
        UpdateCompleteStatus();
        for (int i = 0; i < ResourceManager.Get().collections.Count; i++)
        {
            string key = "COLLECTION_NEW_COMPLETE_" + GameManager.Get().myPlayer.id + "_" + (i + 1);
            if (PlayerPrefs.GetInt(key, (int)DirectionStatus.NotComplete) == (int)DirectionStatus.CompleteNotPlay)
            {
                return true;
            }
        }
        return false;
    }

    public override void OnBack() {
        // On high-end devices, the collection sprites are queued for unloading before leaving.
        if (GameManager.Get().HighEnd) {
            needToUnload.Add("sprites/collections");
        }

        // If OnBackBase returns true, the scene stays open and the lobby is not loaded.
        if (OnBackBase()) return;
        AwesomeSceneManager.Get().LoadLobby();
    }

    public Sprite GetSprite(string spriteName) {
        return Utility.LoadResource<Sprite>(string.Format("Data/Sprites/Collections/{0}.png", spriteName), true);
    }

    public override void handleEvent(GameEvent e) {
        base.handleEvent(e);

        if (e.type == GameEventType.TUTORIAL_FINISHED) {
            _panelBottom.SetActive(true);
            ChangeMainDesc();
        }
    }

    /// <summary>
    /// These values are stored as ints in PlayerPrefs, so changing them would misread statuses that
    /// are already saved.
    /// </summary>
    enum DirectionStatus {
        NotComplete = 0,
        CompleteNotPlay = 1,
        CompletePlayed = 2,
    }
}
