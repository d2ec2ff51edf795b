/*
 * Drives the scene object of one map item tile. Initialize builds its graphics, optional animation
 * and effect prefabs, colliders and per-effect counters from the tile's resource data, and
 * OnDespawned tears these down so the object can be set up again. Each frame Update advances a
 * push move, refreshes depth, and applies the tile's effects to the local player while that
 * player's collider is recorded by OnTriggerEnter2D; OnTriggerExit2D clears it together with the
 * once-per-contact flags. Passive sounds are shared per tile id through static counters, so only
 * the first tile of an id starts one.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class ItemTileUnit : UnitBase
{
    /// <summary>
    /// Tells EffectOnMPU which moment it is called for; Action effects that still have enter or
    /// exit counts react only to the matching moment.
    /// </summary>
    private enum EffectOn
    {
        Update,
        Enter,
        Exit
    }

    [SerializeField]
    private SpriteRenderer spriteRenderer;
    [SerializeField]
    private ItemTileSprite animatedSprite;
    private GameSprite gameSprite;

    public ItemTile itemTile;

    private GameObject _animPrefab;
    /// <summary>
    /// Looks up the Animator on the instantiated animation prefab on each read and yields null when
    /// the tile has none.
    /// </summary>
    public Animator animPrefab { get { return _animPrefab == null ? null : _animPrefab.GetComponent<Animator>(); } }
    public GameObject animPrefabGameObject { get { return _animPrefab; } }
    public ResourceItemTile.AnimationShot curShot { get; private set; }

    private GameObject _effectPrefab;
    private Sight _sightEffectPrefab;

    /// <summary>
    /// Remaining enter and exit counts for each effect, copied from the resource in Initialize and
    /// decremented on each matching trigger event; the action fires when a count reaches zero.
    /// </summary>
    private List<int> effectOnEnterCount = new List<int>();
    private List<int> effectOnExitCount = new List<int>();

    private MovableUnit _pusher;
    private int _moveSpeed;

    private AudioObject _pushSound;

    /// <summary>
    /// _isAlreadyCheck marks that an effect was applied during the current contact so it is not
    /// repeated every frame; _isAlreadyCheckEnter stops further Enter passes once an enter count
    /// has been consumed. Both are cleared on trigger exit and in Initialize.
    /// </summary>
    private bool _isAlreadyCheck;
    private bool _isAlreadyCheckEnter;

    public override ObscuredVector2 gamePosition
    {
        get
        {
            return base.gamePosition;
        }
        set
        {
            // While the pushing unit is still moving in the push direction, the tile briefly takes
            // on moving state and the push direction so the base setter sees it moving that way,
            // then gets its own values back; otherwise the push link is dropped.
            if (_pushFromUnit != null && _pushFromUnit.isMoving && _pushFromUnit.gameDirection == _pushedDir)
            {
                var isMovingChecker = isMoving;
                var oldDir = this.gameDirection;
                this.isMoving = true;
                this.gameDirection = _pushedDir;
                base.gamePosition = value;
                this.isMoving = isMovingChecker;
                this.gameDirection = oldDir;
            }
            else
            {
                _pushFromUnit = null;
                base.gamePosition = value;
            }

            Vector3 oldValue = this.transform.localPosition;

            int mapHeight = Scene_Game.Get().terrain.mapData.mHeight;

            // Depth key is (grid row + layerOffset + direction y while moving) / map height; e.g.
            // y 320 gives row 10, with offset 0, not moving and map height 20 the key is 0.5.
            double key = ((gamePosition.y / 32) + itemTile.data.layerOffset + (isMoving ? this.gameDirection.y : 0)) / (double)mapHeight;

            // Layer dominates the z value and the row fraction orders tiles within a layer;
            // continuing the example, layer 1 gives -200 - 50 = -250.
            float newZ = -itemTile.data.layer * 200 - (float)(key * 100);

            this.transform.localPosition = new Vector3(oldValue.x, oldValue.y, newZ);
        }
    }

    /// <summary>
    /// Shared by every instance: how many live units of each tile id use a passive sound, and the
    /// audio object playing for that id.
    /// </summary>
    private static readonly Dictionary<int, int> _itemTileRendererCount = new Dictionary<int, int>();
    private static readonly Dictionary<int, AudioObject> _passiveEffect = new Dictionary<int, AudioObject>();

    public void Initialize(ItemTile itemTile)
    {
        this.itemTile = itemTile;
        ResourceItemTile data = itemTile.data;
        this.gameObject.name = data.name;

        // Clears push and movement state left over from an earlier use of this object.
        _pushFromUnit = null;
        _pushedDir = Vector2.zero;
        this.isMoving = false;
        this.moveRatio = 0.0f;

        // 스프라이트 그래픽 셋업
        if (data.useGameSprite)
        {
            // A GameSprite child is created once and reused on later calls; when it is not used it
            // is only deactivated, and the animated sprite takes over.
            this.animatedSprite.enabled = false;
            if (this.gameSprite != null)
            {
                Utility.SetActive(this.gameSprite, true);
            }
            else
            {
                this.gameSprite = new GameObject().AddComponent<GameSprite>();
                this.gameSprite.transform.SetParent(this.transform);
            }

            this.gameSprite.resourceSprite = ResourceManager.Get().GetSprite(data.gameSpriteName);
            this.gameSprite.actionName = data.gameSpriteAction;

            this.gameSprite.Play();
            // Moves the sprite's origin up by half its height.
            this.gameSprite.SetOriginPosition(new Vector3(0, this.gameSprite.height / 2.0f));
        }
        else
        {
            this.animatedSprite.enabled = true;
            if (this.gameSprite != null)
            {
                Utility.SetActive(this.gameSprite, false);
            }

            spriteRenderer.sprite = null;
            // The renderer stays enabled only when the resource defines animation shots.
            spriteRenderer.enabled = data.shots.Count != 0;

            animatedSprite.Initialize(itemTile, itemTile.scaleX, itemTile.scaleY);
        }

        if (data.animPrefab != null)
        {
            var animPrefab = GameObject.Instantiate<GameObject>(Utility.LoadResource<GameObject>(string.Format("Data/Sprites/ItemTiles/{0}.prefab", data.animPrefab)));
            animPrefab.SetActive(true);
            animPrefab.transform.SetParent(this.transform);
            animPrefab.transform.localScale = Vector3.one;

            _animPrefab = animPrefab;
        }

        if (data.effectPrefab != null)
        {
            var effectPrefab = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>(data.effectPrefab));
            effectPrefab.SetActive(false);
            effectPrefab.transform.SetParent(this.transform);
            effectPrefab.transform.localPosition = Vector3.zero;
            effectPrefab.transform.localScale = Vector3.one;

            _effectPrefab = effectPrefab;
            _sightEffectPrefab = effectPrefab.GetComponent<Sight>();
        }

        // Sizes and offsets are in tiles and scaled by 32; a negative float size falls back to the
        // integer size, e.g. colliderSizeX 2 and colliderSizeY 1 give a 64 by 32 box, and the
        // offset is raised by half a tile.
        if (data.UseCollider() && Scene_Game.Get().room.troom.enableItemTile)
        {
            _collider.enabled = true;
            if (data.colliderSizeFloatX < 0 || data.colliderSizeFloatY < 0)
                _collider.size = new Vector2(data.colliderSizeX, data.colliderSizeY) * 32f;
            else
                _collider.size = new Vector2(data.colliderSizeFloatX, data.colliderSizeFloatY) * 32f;
            _collider.offset = new Vector2(data.colliderPosX, data.colliderPosY + 0.5f) * 32f;

            _collider2.enabled = true;
            _collider2.size = new Vector2(data.colliderSize2X, data.colliderSize2Y) * 32f;
            _collider2.offset = new Vector2(data.colliderPos2X, data.colliderPos2Y + 0.5f) * 32f;
        }
        else
        {
            _collider.enabled = false;
            _collider2.enabled = false;
        }

        // Counters are rebuilt on every Initialize so counts consumed during an earlier use do not
        // carry over; both lists line up index for index with data.effects.
        effectOnEnterCount.Clear();
        for (int i = 0; i < data.effects.Count; i++)
        {
            effectOnEnterCount.Add(data.effects[i].effectOnEnterCount);
        }

        effectOnExitCount.Clear();
        for (int i = 0; i < data.effects.Count; i++)
        {
            effectOnExitCount.Add(data.effects[i].effectOnExitCount);
        }

        ResetMpuColider();

        spriteRenderer.sortingOrder = data.id == 6410 ? 1 : 0;

        Scene_Game.Get().room.modeManager.HandleMakeItemTile(this);

        PlayEffectSound();

        _isAlreadyCheck = false;
        _isAlreadyCheckEnter = false;
    }

    void OnEnable()
    {
        ResetMpuColider();
    }

    /// <summary>
    /// Moves one tile per unit of moveRatio; the increment is deltaTime * speed / 30, so at speed
    /// 60 and 60 frames per second each frame adds 1/30 and the move takes 30 frames.
    /// </summary>
    void Update()
    {
        if (this.isMoving)
        {
            float increment = Time.deltaTime * _moveSpeed / 30f;
            this.moveRatio += increment;
            if (this.moveRatio >= 1)
            {
                // 정위치에 설치하도록 보정.
                this.moveRatio -= (int)this.moveRatio;
                if (this.itemTile != null)
                    this.itemTile.AdjustRendererPos();

                this.gameDirection = Vector2.zero;
                this.isMoving = false;
            }
            // Assigning the position to itself reruns the setter so depth follows the moving
            // direction each frame.
            this.gamePosition = gamePosition;
        }

        // Penetrating tiles act only when the scan in checkPenetrate finds the player on an open
        // cell, and that scan also updates the sight length each frame; other tiles act whenever
        // the player's collider is recorded.
        if (itemTile != null && itemTile.data.checkPenetrate && itemTile.isEffectNow)
        {
            if (checkPenetrate() && _mpuCollider != null)
                EffectOnMPU();
        }
        else if (_mpuCollider != null)
        {
            EffectOnMPU();
        }

        // Falls back to the default shot when the animated sprite has no current shot.
        this.curShot = this.animatedSprite.GetCurShot().GetValueOrDefault();

        UpdateShowEffectPrefab();
    }

    /// <summary>
    /// Applies every effect of the tile to the local player after a chain of filters; any filter
    /// that fails returns before any effect runs.
    /// </summary>
    private void EffectOnMPU(EffectOn effectOn = EffectOn.Update)
    {
        // An Enter pass is ignored once an enter count has already been consumed during this
        // contact.
        if (effectOn == EffectOn.Enter && _isAlreadyCheckEnter)
            return;

        if (Scene_Game.Get().room.state != 3)
            return;

        // Clearing the flag while the effect is off lets the next active period apply it again.
        if (itemTile == null || !itemTile.isEffectNow)
        {
            _isAlreadyCheck = false;
            return;
        }

        MyPlayerUnit mpu = Scene_Game.Get().player;

        // Unless the tile checks only its collider, the player's grid cell must be one of the
        // tile's effect positions.
        if (!itemTile.data.checkOnlyColider && !IsEffectPos(mpu.gridPos))
            return;

        if (!Constants.EnemyTag.IsHuman(mpu.unitInfo.enemyTag))
            return;

        // With direction filters, the player must face a listed direction, and an item tile on the
        // next cell in that direction with ignoreCheckDirection cancels the effect.
        if (itemTile.data.checkDirection.Count > 0)
        {
            if (!itemTile.data.checkDirection.Contains(mpu.gameDirection))
                return;

            var nextItemTile = Scene_Game.Get().terrain.GetItemTile((Vector2)this.gamePosition + mpu.gameDirection * 32f);
            if (nextItemTile != null && nextItemTile.data != null && nextItemTile.data.ignoreCheckDirection)
            {
                // MPU의 방향 위에 있는 아이템타일이 ignoreCheckDirection을 갖고 있다.
                return;
            }
        }

        if (itemTile.data.ignoreWhenDiscoverd)
        {
            var modeManager = Scene_Game.Get().room.modeManager;

            if (modeManager is Mode39Manager_SINGLE_STORY && ((Mode39Manager_SINGLE_STORY)modeManager).isDiscovered)
            {
                return;
            }
        }

        // Attack, KnockBack, Slow and the plain Action branch are blocked while the player is
        // being attacked, is dead, or already got an effect during this contact; Retire checks
        // only the contact flag and skips a player already retired.
        bool mpuAttckedOrDead = mpu.isAttackedIn || mpu.Contains(UnitState.DEAD) || _isAlreadyCheck;

        for (int i = 0; i < itemTile.data.effects.Count; i++)
        {
            ResourceItemTile.Effect effect = itemTile.data.effects[i];

            switch (effect.type)
            {
                case ResourceItemTile.EffectType.Attack:
                    if (mpuAttckedOrDead)
                        break;

                    _isAlreadyCheck = true;
                    mpu.SendSelfAttacked(mpu, 200);
                    break;
                case ResourceItemTile.EffectType.Retire:
                    if (_isAlreadyCheck) break;

                    if (!mpu.Contains(UnitState.RETIRED))
                    {
                        _isAlreadyCheck = true;
                        mpu.SendSelfAttacked(mpu, 1530);
                    }
                    break;
                case ResourceItemTile.EffectType.KnockBack:
                    if (mpuAttckedOrDead)
                        break;

                    _isAlreadyCheck = true;
                    mpu.SendUnitAttacked(250, true);
                    break;
                case ResourceItemTile.EffectType.Slow:
                    if (mpuAttckedOrDead)
                        break;

                    _isAlreadyCheck = true;
                    mpu.Slow();
                    break;
                case ResourceItemTile.EffectType.Action:
                    // With enter counts left, only Enter passes count and any other pass returns
                    // from the method at once, skipping later effects; e.g. a count of 2 fires the
                    // action on the second entry.
                    if (effectOnEnterCount[i] > 0)
                    {
                        if (effectOn != EffectOn.Enter)
                            return;
                        _isAlreadyCheckEnter = true;
                        effectOnEnterCount[i]--;

                        if (effectOnEnterCount[i] == 0)
                        {
                            _isAlreadyCheck = true;
                            mpu.SendRequestItemTileAction(this.itemTile);
                            if (effect.effectSound != null)
                                AudioController.Play(effect.effectSound);
                            return;
                        }
                    }
                    else if (effectOnExitCount[i] > 0)
                    {
                        if (effectOn != EffectOn.Exit)
                            return;
                        effectOnExitCount[i]--;
                        if (effectOnExitCount[i] == 0)
                        {
                            _isAlreadyCheck = true;
                            mpu.SendRequestItemTileAction(this.itemTile);
                            if (effect.effectSound != null)
                                AudioController.Play(effect.effectSound);
                            return;
                        }
                    }
                    else
                    {
                        if (mpuAttckedOrDead)
                            break;

                        _isAlreadyCheck = true;
                        mpu.SendRequestItemTileAction(this.itemTile);
                        if (effect.effectSound != null)
                            AudioController.Play(effect.effectSound);
                    }
                    break;
                case ResourceItemTile.EffectType.Hide:
                    // Hide ignores the contact flags: the player is hidden on Update and Enter
                    // passes and shown again on Exit, where the tile's action is also requested if
                    // it has any and the sound plays.
                    mpu.Hide(effectOn != EffectOn.Exit);
                    if (effectOn == EffectOn.Exit)
                    {
                        if (itemTile.data.actions != null && itemTile.data.actions.Count > 0)
                            mpu.SendRequestItemTileAction(this.itemTile);
                        if (effect.effectSound != null)
                            AudioController.Play(effect.effectSound);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// effectPos는 ItemTile이 가지는 타일 이펙트의 위치. ItemTile의 gridPosition과 이펙트 위치가 같은지 비교한다.
    /// </summary>
    private bool IsEffectPos(Vector2 pos)
    {
        // With no offset list only the tile's own cell counts; otherwise each offset is added to
        // the tile's cell, e.g. cell (5,3) with offset (1,0) matches a player at (6,3).
        if (itemTile == null) return false;

        List<Vector2> effectPosList = itemTile.effectPosList;
        Vector2 gridPos = this.gridPos;
        if (effectPosList == null)
            return pos == gridPos;

        for (int i = 0; i < effectPosList.Count; i++)
        {
            if (gridPos + effectPosList[i] == pos)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Scans outward from the tile one 32-unit cell at a time in four directions, stopping at the
    /// first blocked cell; the number of open cells sets the sight effect length, and the result is
    /// true when the player's exact position equals one of the open cells. E.g. colliderSizeX 5 and
    /// colliderPosX 0 scan up to 2 cells left and 2 right.
    /// </summary>
    private bool checkPenetrate()
    {
        Terrain2D terrain = Scene_Game.Get().terrain;
        MyPlayerUnit myPlayer = Scene_Game.Get().player;

        int size_x = 0;
        int size_y = 0;

        bool mpuCheckFail = false;

        for (int i = 1; i < itemTile.data.colliderSizeX / 2 - itemTile.data.colliderPosX + 1; i++)
        {
            Vector2 vec = new Vector2(this.gamePosition.x - i * 32, this.gamePosition.y);
            if (checkMovablePosOrExistItemTile(vec) == true) break;
            size_x++;

            if (_mpuCollider != null)
                if (vec == (Vector2)myPlayer.gamePosition) mpuCheckFail = true;
        }

        for (int i = 1; i < itemTile.data.colliderSizeX / 2 + itemTile.data.colliderPosX + 1; i++)
        {
            Vector2 vec = new Vector2(this.gamePosition.x + i * 32, this.gamePosition.y);
            if (checkMovablePosOrExistItemTile(vec) == true) break;
            size_x++;

            if (_mpuCollider != null)
                if (vec == (Vector2)myPlayer.gamePosition) mpuCheckFail = true;
        }

        for (int i = 1; i < itemTile.data.colliderSizeY / 2 + itemTile.data.colliderPosY + 1; i++)
        {
            Vector2 vec = new Vector2(this.gamePosition.x, this.gamePosition.y - i * 32);
            if (checkMovablePosOrExistItemTile(vec) == true) break;
            size_y++;

            if (_mpuCollider != null)
                if (vec == (Vector2)myPlayer.gamePosition) mpuCheckFail = true;
        }

        for (int i = 1; i < itemTile.data.colliderSizeY / 2 - itemTile.data.colliderPosY + 1; i++)
        {
            Vector2 vec = new Vector2(this.gamePosition.x, this.gamePosition.y + i * 32);
            if (checkMovablePosOrExistItemTile(vec) == true) break;
            size_y++;

            if (_mpuCollider != null)
                if (vec == (Vector2)myPlayer.gamePosition) mpuCheckFail = true;
        }

        if (_sightEffectPrefab != null)
            _sightEffectPrefab.sightCount = size_x + size_y;

        if (mpuCheckFail) return true;
        return false;
    }

    /// <summary>
    /// The tile's own position never blocks; a cell blocks when the map marks it not movable,
    /// indexed as [row, column] from position / 32, or when an item tile there is marked
    /// canNotPenetrate.
    /// </summary>
    private bool checkMovablePosOrExistItemTile(Vector2 pos)
    {
        Terrain2D terrain = Scene_Game.Get().terrain;

        if (pos == (Vector2)gamePosition)
            return false;

        if (!terrain.mapData.mMovables[(int)pos.y / 32, (int)pos.x / 32])
            return true;

        ItemTile other = terrain.GetItemTile(pos);
        if (other != null && other.data.canNotPenetrate)
            return true;

        return false;
    }

    [SerializeField]
    private BoxCollider2D _collider;
    [SerializeField]
    private BoxCollider2D _collider2;
    /// <summary>
    /// The local player's collider while it overlaps this tile, null otherwise; push source and
    /// direction are read by the gamePosition setter.
    /// </summary>
    private BoxCollider2D _mpuCollider;
    private MovableUnit _pushFromUnit;
    private Vector2 _pushedDir;

    /// <summary>
    /// Only the local player's unit is recorded, and a collider that is not a BoxCollider2D is
    /// stored as null; non-penetrating tiles run their Enter pass at once, while penetrating tiles
    /// wait for the scan in Update.
    /// </summary>
    void OnTriggerEnter2D(Collider2D c)
    {
        if (itemTile == null || !itemTile.data.UseCollider())
            return;

        if (!Scene_Game.Get().room.troom.enableItemTile)
            return;

        if (c == null)
            return;

        MovableUnit unit = null;

        UnitColliderComponent ucc = c.GetComponent<UnitColliderComponent>();
        if (ucc != null)
            unit = ucc.GetUnit();

        if (unit == null)
            return;

        if (!unit.isMe)
            return;

        this._mpuCollider = c as BoxCollider2D;

        if (itemTile.data.effects == null)
            return;

        if (!itemTile.data.checkPenetrate && _mpuCollider != null)
        {
            EffectOnMPU(EffectOn.Enter);
        }
    }

    void OnTriggerExit2D(Collider2D c)
    {
        // Reacts only to the collider recorded on entry.
        if (_mpuCollider != c)
            return;

        if (itemTile.data.effects != null)
        {
            // At most one Exit pass runs, and only if some effect still has an exit count left.
            for (int i = 0; i < effectOnExitCount.Count; i++)
            {
                if (effectOnExitCount[i] > 0)
                {
                    EffectOnMPU(EffectOn.Exit);
                    break;
                }
            }
        }

        // Resetting the collider and both flags lets the next entry start a fresh contact.
        _mpuCollider = null;

        _isAlreadyCheck = false;
        _isAlreadyCheckEnter = false;
    }

    private void UpdateShowEffectPrefab()
    {
        if (itemTile == null || _effectPrefab == null)
            return;

        if (itemTile.data.effectPrefab == null)
            return;

        // 스프라이트 소멸 = 히든 상태로 판단한다.
        if (itemTile.renderer.spriteRenderer.sprite == null)
            return;

        // Follows the tile's current effect state each frame.
        _effectPrefab.SetActive(itemTile.isEffectNow);
    }

    /// <summary>
    /// Called from Initialize and OnEnable so a collider recorded before re-enabling cannot trigger
    /// effects.
    /// </summary>
    public void ResetMpuColider()
    {
        _mpuCollider = null;
    }

    /// <summary>
    /// Checks the grid cell one step in dir from the tile; e.g. a tile at (96,64) pushed by (1,0)
    /// checks cell (4,2). Any unit or the player there, or a non-movable map cell, blocks; an item
    /// tile there allows the push only if its withTile is positive, and map objects whose names
    /// start with the listed prefixes block.
    /// </summary>
    public bool IsPushable(Vector2 dir)
    {
        if (itemTile == null || !itemTile.data.isMovableTile)
            return false;

        if (!Scene_Game.Get().room.troom.enableItemTile)
            return false;

        if (this.isMoving)
            return false;

        Terrain2D terrain = Scene_Game.Get().terrain;

        int x = (int)(this.gamePosition.x / 32f);
        int y = (int)(this.gamePosition.y / 32f);

        Vector2 pos = new Vector2(x + dir.x, y + dir.y);

        // 유닛 위치 체크
        List<MovableUnit> phantoms = Scene_Game.Get().units;
        for (int i = 0; i < phantoms.Count; i++)
        {
            if (phantoms[i].gridPos == pos)
                return false;
        }

        if (Scene_Game.Get().player.gridPos == pos)
            return false;

        if (!terrain.mapData.mMovables[(int)pos.y, (int)pos.x])
            return false;

        ItemTile it = terrain.GetItemTile((Vector2)this.gamePosition + dir * 32f);
        if (it != null)
            return it.data.withTile > 0;

        MapData.MapObject mo = terrain.mapData.GetObjectByPosition((Vector2)this.gamePosition + dir * 32f);
        if (mo != null)
        {
            if (mo.name.StartsWith("SLIPINGAREA") || mo.name.StartsWith("DEADAREA"))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Sets the state Update and the gamePosition setter read to carry the tile one cell per move;
    /// any push sound still playing is stopped before the move sound starts again.
    /// </summary>
    public void MakePush(MovableUnit fromUnit, Vector2 dir, int speed)
    {
        _pushFromUnit = fromUnit;
        _pushedDir = dir;
        this.isMoving = true;
        this.gameDirection = dir;
        this._moveSpeed = speed;

        if (itemTile.data != null && !Utility.IsNullOrEmpty(itemTile.data.soundAtMove))
        {
            if (_pushSound != null && _pushSound.IsPlaying())
            {
                _pushSound.Stop(0.3f);
            }

            _pushSound = AudioController.Play(itemTile.data.soundAtMove);
        }
    }

    private bool HasPassiveEffectSound()
    {
        return itemTile != null && itemTile.data != null && itemTile.data.passiveEffectSound != null;
    }

    private bool HasSpawnEffectSound()
    {
        return itemTile != null && itemTile.data != null && itemTile.data.spawnEffectSound != null;
    }

    public void PlayEffectSound()
    {
        PlaySpawnEffectSound();
        PlayPassiveEffectSound();
    }

    /// <summary>
    /// With playSoundSingle the spawn sound is skipped while it is already playing; a positive
    /// delay is passed on to the audio controller.
    /// </summary>
    public void PlaySpawnEffectSound()
    {
        if (!HasSpawnEffectSound()) return;

        if (itemTile.data.playSoundSingle &&
            AudioController.IsPlaying(itemTile.data.spawnEffectSound))
            return;

        var delay = itemTile.data.spawnEffectSoundDelay;

        if (delay > 0)
            AudioController.Play(itemTile.data.spawnEffectSound, 1, delay, 0);
        else
            AudioController.Play(itemTile.data.spawnEffectSound);
    }

    public void PlayPassiveEffectSound()
    {
        if (!HasPassiveEffectSound()) return;
        // Later tiles of the same id only raise the count, so one sound serves all of them.
        if (_itemTileRendererCount.ContainsKey(itemTile.data.id))
        {
            _itemTileRendererCount[itemTile.data.id] = _itemTileRendererCount[itemTile.data.id] + 1;
            return;
        }

        _itemTileRendererCount.Add(itemTile.data.id, 1);

        AudioItem item = AudioController.GetAudioItem(itemTile.data.passiveEffectSound);
        if (item == null || item.subItems == null || item.subItems.Length <= 0) return;

        AudioSubItem subItem = item.subItems[0];
        if (subItem == null) return;

        float duration = subItem.Clip.length;
        float currentRoomTime = 0;
        if (GameManager.Get().room != null)
        {
            currentRoomTime = GameManager.Get().room.roomTime;
        }
        float soundOffsetTime = itemTile.data.passiveEffectSoundOffset;
        // Starts the clip at the room's time plus the offset, wrapped to its length, so every
        // start of this id lines up with room time; e.g. room time 25, offset 1 and a 4 s clip
        // start 2 s in.
        float startTime = (currentRoomTime + soundOffsetTime) % duration;
        AudioObject audioObj = AudioController.Play(itemTile.data.passiveEffectSound, transform, 1f, 0, startTime);
        if (audioObj == null)
        {
            // When playing fails the count entry is removed so the next tile of this id tries
            // again.
            _itemTileRendererCount.Remove(itemTile.data.id);
            return;
        }

        _passiveEffect.Add(itemTile.data.id, audioObj);
    }

    public void OnDespawned()
    {
        // Must run while itemTile is still set; the last tile of an id destroys the shared audio
        // object, others only lower the count.
        if (HasPassiveEffectSound() && _itemTileRendererCount.ContainsKey(itemTile.data.id))
        {
            int itemCount = _itemTileRendererCount[itemTile.data.id];
            if (itemCount <= 1)
            {
                _itemTileRendererCount.Remove(itemTile.data.id);

                if (_passiveEffect.ContainsKey(itemTile.data.id))
                {
                    AudioObject audioObj = _passiveEffect[itemTile.data.id];
                    if (audioObj != null) audioObj.DestroyAudioObject();
                    _passiveEffect.Remove(itemTile.data.id);
                }
            }
            else
            {
                _itemTileRendererCount[itemTile.data.id] = itemCount - 1;
            }
        }

        // Drops references and destroys the child prefabs so the next Initialize builds them
        // again.
        itemTile = null;

        this.transform.localScale = Vector2.one;

        if (this.spriteRenderer != null)
        {
            this.spriteRenderer.sprite = null;
        }

        if (this._animPrefab != null)
        {
            GameObject.Destroy(this._animPrefab.gameObject);
            this._animPrefab = null;
        }

        if (this._effectPrefab != null)
        {
            GameObject.Destroy(this._effectPrefab.gameObject);
            this._effectPrefab = null;
        }
    }

    /// <summary>
    /// Passing true shows the sprite, animated sprite and animation prefab, and passing false hides
    /// all three.
    /// </summary>
    public void SetTransparent(bool set)
    {
        if (_animPrefab != null)
            _animPrefab.SetActive(set);

        this.animatedSprite.enabled = this.spriteRenderer.enabled = set;
    }
}
