/*
 * Draws a tile map as one dynamic Unity mesh with three submeshes, one per tile layer. Vertices,
 * UVs and triangle lists are rebuilt only for tiles near the camera, and only when the camera's
 * tile-aligned origin changes. Alongside the static layers it keeps a grid of item tiles. Movement
 * and collision checks read that grid, and item tiles get pooled renderers attached or detached as
 * the view moves. Load parses the map and creates triggers, sprites and units from its object
 * list. HandleTField then places item tiles from field data. Each LateUpdate refreshes the mesh if
 * needed and advances item tile animation timers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.IO;

/// <summary>
/// Terrain2D holds references to all entities related to displaying a tiled level
/// on a TileMap to the 2D World.
/// </summary>
public class Terrain2D : MonoBehaviour {

    public Material tileMaterial;
    FollowCamera _followCamera;
    MeshFilter _meshFilter;
    MeshRenderer _meshRenderer;
    /// <summary>
    /// Holds the map data replaced by the last Load of a different map; UnloadAssetsSlowly drops
    /// its texture reference and clears it so unused assets can be unloaded.
    /// </summary>
    MapData _oldMapData;
    MapData _mapData;

    /// <summary>
    /// Field id taken from HandleTField and exposed through fieldID; mFlags is a bitmask set from
    /// the same field data and tested by HasFlags.
    /// </summary>
    int mID;
    int mFlags = 0;


    /// <summary>
    /// Resource id of the loaded map; Load compares the requested id against it to decide whether a
    /// new MapData must be parsed.
    /// </summary>
    int mDataID;
    /// <summary>
    /// Declares its own auto-property, which hides the inherited UnityEngine.Object name, so the
    /// assignment in HandleTField stores the field name here without renaming the GameObject.
    /// </summary>
    public string name { get; set; }
    public int dataID { get { return mDataID; } }

    /// <summary>
    /// Current length of _verts and _uvs; UpdateTiles reallocates both arrays only when the
    /// required length differs from this.
    /// </summary>
    int _size = 0;
    /// <summary>
    /// Four vertices per tile quad, sized for every visible cell of all three layers; cells without
    /// a tile leave slots at the end unused.
    /// </summary>
    Vector3 [] _verts;
    Vector2 [] _uvs;
    
    /// <summary>
    /// One triangle index list per layer, matching submeshes 0 to 2, six indices per quad;
    /// ReserveBuffers reuses and resizes them across rebuilds.
    /// </summary>
    List<int>[] _indices = new List<int>[3];
    /// <summary>
    /// Last tile-aligned camera origin that was rendered; UpdateTiles returns early while it is
    /// unchanged, and ForceRefresh sets it to a value no real origin can match.
    /// </summary>
    Vector2 _viewportXY = new Vector2(0, 0);
    Rect _cameraBounds = new Rect(0, 0, 0, 0);
    bool _manuallySetCameraBounds = false;
    /// <summary>
    /// GameObjects created by InitMapObjects (trigger boxes and fashion-mode units); the next Load
    /// destroys them all, and the name lookups near the end search this list.
    /// </summary>
    List<GameObject> mapObjects = new List<GameObject>();
    PathologicalGames.SpawnPool _mapObjectPool = null;
    /// <summary>
    /// Set by ClearMapCache(false); UpdateTiles consumes it after its next completed rebuild and
    /// only then starts the asset unload.
    /// </summary>
    bool _reserveClearCache = false;


    /// <summary>
    /// Item tile grid sized [mHeight, mWidth]; a tile larger than one cell is stored in every cell
    /// of its footprint as the same instance.
    /// </summary>
    private ItemTile[,] itemTiles;
    public GameObject itemTilePrefab;
    public PathologicalGames.SpawnPool itemTilePool;
    /// <summary>
    /// Animation timers keyed by item tile; LateUpdate advances every entry, and SetItemTile
    /// removes and resets a tile's timer when that tile is replaced.
    /// </summary>
    public readonly Dictionary<ItemTile, Timer> _itemTileTimerDic = new Dictionary<ItemTile, Timer>();
    
    public FollowCamera followCamera {
        get {
            return _followCamera;
        }
    }
    
    public MapData mapData {
        get {
            return _mapData;
        }
    }
    
    public int fieldID {
        get {
            return mID;
        }
    }

    public Rect cameraBounds {
        get {
            return _cameraBounds;
        }
        // Assigning a rectangle sets the flag, and from then on UpdateTiles uses this rectangle
        // instead of the follow camera's orthoRect; nothing in this class clears the flag.
        set {
            _cameraBounds = value;
            _manuallySetCameraBounds = true;
        }
    }

    /// <summary>
    /// SetTile appends each non-null tile it places here; SetItemTile removes a tile when it is
    /// overwritten.
    /// </summary>
    private List<ItemTile> nowItemTiles= new List<ItemTile>();
    /// <summary>
    /// Original placements from the field data, grouped by the tile's resetable group id, so
    /// ResetItemTiles can put a group back where it started.
    /// </summary>
    private Dictionary<int, List<Utility.TileInfo>> resetableItemTileInfos = new Dictionary<int, List<Utility.TileInfo>>();
    /// <summary>
    /// Scans nowItemTiles linearly and keeps tiles whose data id appears in ids, so the cost grows
    /// with tiles times ids; an empty ids list yields an empty result and null entries are skipped.
    /// </summary>
    public List<ItemTile> GetTilesByDataIDList(List<int> ids) {
        List<ItemTile> itemTilesList = new List<ItemTile>();
        
        for (int i = 0; i < nowItemTiles.Count; ++i) {
            ItemTile temp = nowItemTiles[i];
            if (null == temp) continue;

            if (ids.Contains(nowItemTiles[i].data.id)) { 
                itemTilesList.Add(nowItemTiles[i]);
            } 
        }
     
        return itemTilesList;
    }
    
    /// <summary>
    /// True when any bit of flag is also set in mFlags: with mFlags 6 (binary 110), flag 2 gives
    /// true and flag 1 gives false; flag 0 always gives false.
    /// </summary>
    public bool HasFlags(int flag) {
        return !((mFlags & flag) == 0);
    }


	/// <summary>
	/// World-space map rectangle with its origin at 0,0; an empty rectangle before any map is
	/// loaded.
	/// </summary>
	public Rect mapBounds {
        get {
            return _mapData != null ? new Rect(0, 0, mapWidth, mapHeight) : new Rect(0, 0, 0, 0);
        }
    }
    
    /// <summary>
    /// Rows times TILE_SIZE, or 0 with no map; mapWidth does the same with columns.
    /// </summary>
    public float mapHeight {
		get {
            return _mapData != null? _mapData.mHeight * Constants.TILE_SIZE : 0;
        }
	}
	
	public float mapWidth {
		get {
            return _mapData != null ? _mapData.mWidth * Constants.TILE_SIZE : 0;
        }
	}

	// unity messages
	
	public void Awake() {
        // Reuses the object's MeshFilter and MeshRenderer when present and adds them otherwise, so
        // the component works on a bare GameObject.
        _meshFilter = gameObject.GetComponent<MeshFilter>();
        if (_meshFilter == null) {
            _meshFilter = gameObject.AddComponent<MeshFilter>();
        }
        // A fresh mesh with three submeshes, one per tile layer; UpdateTiles fills each submesh
        // with that layer's triangles.
        Mesh mesh = new global::UnityEngine.Mesh(); 
        _meshFilter.sharedMesh = mesh;
        mesh.subMeshCount = 3;


        // Hints that the mesh is rewritten often, since UpdateTiles replaces all vertices whenever
        // the viewport moves by a tile.
        mesh.MarkDynamic();

        _meshRenderer = gameObject.GetComponent<MeshRenderer>();
        if (_meshRenderer == null) {
            _meshRenderer = gameObject.AddComponent<MeshRenderer>();
        }

        _meshRenderer.useLightProbes = false;
        _meshRenderer.castShadows = false;
        _meshRenderer.receiveShadows = false;

        // The per-layer lists must exist before UpdateTiles and ReserveBuffers index into them.
        _indices[0] = new List<int>();
        _indices[1] = new List<int>();
        _indices[2] = new List<int>();
    }
    
    public void Start() {
        // itemTilePool stays null if no pool is registered under this name; Load and
        // ClearItemTiles check for null before despawning.
        PathologicalGames.PoolManager.Pools.TryGetValue("ItemTilePool", out itemTilePool);
    }

    /// <summary>
    /// Turns cumulative quad counts into triangle lists. indicesCount[i] is the number of quads
    /// written up to and including layer i, so layer i owns indicesCount[i] minus indicesCount[i-1]
    /// quads, six indices each. Quad q uses vertices 4q to 4q+3 as triangles (4q+2, 4q+1, 4q) and
    /// (4q+3, 4q+2, 4q). For counts {10, 15, 15}, layer 0 gets 60 indices over vertices 0 to 39,
    /// layer 1 gets 30 indices over vertices 40 to 59, and layer 2 gets none.
    /// </summary>
    void ReserveBuffers(int[] indicesCount) {
        int total = 0;
        bool samePrefix = true;
        // Because each index depends only on the running quad count, a list whose length already
        // matches, following layers that also matched, already holds the right values; samePrefix
        // tracks that so such lists are left untouched and only total advances.
        for (int i = 0; i < 3; ++i) {
            int prev = i == 0 ? 0 : indicesCount[i - 1];
            int delta = (indicesCount[i] - prev) * 6;
            bool fastpath = samePrefix && _indices[i].Count == delta;
            samePrefix = fastpath;
            if (i == 0 && fastpath) {
                total += delta / 6;
            }
            else {
                bool fastpath2 = _indices[1].Count == delta;
                if (i == 1 && fastpath && fastpath2) {
                    total += delta / 6;
                }
                else {
                    bool fastpath3 = _indices[2].Count == delta;
                    if (i == 2 && fastpath && fastpath2 && fastpath3) {
                        total += delta / 6;
                    }
                    else {
                        // A list that is too long is truncated. Layer 0 always starts at vertex 0,
                        // so its remaining entries are already correct and it skips rewriting.
                        if (_indices[i].Count > delta) {
                            _indices[i].RemoveRange(delta, _indices[i].Count - delta);
                            if (i == 0) {
                                total += delta / 6;
                                continue;
                            }
                        }
                        // Existing entries are overwritten in place and missing ones appended, so
                        // the list objects are reused across rebuilds instead of reallocated.
                        for (int j = 0; j < delta / 6; ++j) {
                            if (_indices[i].Count <= j * 6) {
                                _indices[i].Add(total * 4 + 2);
                                _indices[i].Add(total * 4 + 1);
                                _indices[i].Add(total * 4);
                                _indices[i].Add(total * 4 + 3);
                                _indices[i].Add(total * 4 + 2);
                                _indices[i].Add(total * 4);
                            }
                            else {
                                _indices[i][j * 6] = total * 4 + 2;
                                _indices[i][j * 6 + 1] = total * 4 + 1;
                                _indices[i][j * 6 + 2] = total * 4;
                                _indices[i][j * 6 + 3] = total * 4 + 3;
                                _indices[i][j * 6 + 4] = total * 4 + 2;
                                _indices[i][j * 6 + 5] = total * 4;
                            }
                            // total counts quads across all layers so far, which gives the base
                            // vertex of the next quad in the shared vertex array.
                            total++;
                        }
                    }
                }
            }
        }
    }

	
	/// <summary>
	/// Rebuilds the mesh first (a no-op unless the viewport moved or a refresh was forced), then
	/// advances every item tile animation by the frame time.
	/// </summary>
	void LateUpdate() {
        UpdateTiles();
        
        //itemTile 타일 스프라이트 재생 처리.
        float delta = UnityEngine.Time.deltaTime;
        // Iterates over a snapshot of the timers, so the dictionary can change during the updates
        // without breaking enumeration.
        List<Timer> cachedTimerList = new List<Timer>(_itemTileTimerDic.Values);
        
        for (int i = 0; i < cachedTimerList.Count; ++i) {
            cachedTimerList[i].Update(delta);
        }

    }
    
    /// <summary>
    /// Rebuilds the visible part of the tile mesh. It does nothing without map data or a
    /// FollowCamera, and nothing while the tile-aligned camera origin is unchanged. When it
    /// rebuilds, it also detaches or attaches item tile renderers around the view.
    /// </summary>
    public void UpdateTiles() {
        if (_mapData == null)
            return;

        if (_followCamera == null) {
            // Looks up the FollowCamera on the main camera lazily and keeps retrying on later
            // frames until one is found.
            _followCamera = UnityEngine.Camera.main.GetComponent(typeof(FollowCamera)) as FollowCamera;
        }
        if (_followCamera == null)
            return;

        Rect bounds = _manuallySetCameraBounds ? cameraBounds : _followCamera.orthoRect;
        
        // Snaps the camera corner down to the tile grid. With a tile size of 32, xMin 100.5
        // becomes 96. The cast truncates toward zero, so small negative values become 0.
        int viewportX = (int)(bounds.xMin / Constants.TILE_SIZE) * Constants.TILE_SIZE;
        int viewportY = (int)(bounds.yMin / Constants.TILE_SIZE) * Constants.TILE_SIZE;
        
        // Camera moves that stay within the same tile skip the whole rebuild.
        if (_viewportXY.x == viewportX && _viewportXY.y == viewportY)
            return;
        
        _viewportXY = new Vector2(viewportX, viewportY);
        
        if (_meshFilter == null)
            _meshFilter = GetComponent(typeof(MeshFilter)) as MeshFilter;
        if (_meshRenderer == null)
            _meshRenderer = gameObject.GetComponent(typeof(MeshRenderer)) as MeshRenderer;

        Mesh mesh = _meshFilter.sharedMesh;
        
        int tileSetWidth = _mapData.mAIOWidth;
        int tileSetHeight = _mapData.mAIOHeight;
        
        // In short, here comes some additional rendering margin for camera-scroll
        int renderHeight = (int)(bounds.height / Constants.TILE_SIZE) + 8;
        // Combined with the four-tile offset applied to tileIdxX and tileIdxY below, the extra
        // eight tiles give a four-tile margin on each side of the view.
        int renderWidth = (int)(bounds.width / Constants.TILE_SIZE) + 8;
        int[] indicesCount = new int[3];
        
        int tileIdxY = (int)(bounds.yMin 
                   / Constants.TILE_SIZE) - 4;
        int tileIdxX = (int)(bounds.xMin 
                   / Constants.TILE_SIZE) - 4;
        // Clamps the render window to the map. With a tile size of 32, a view at xMin 0 and width
        // 640 on a 50-column map gives tileIdxX -4 and renderWidth 28, so columns 0 to 23 are
        // drawn.
        int xMin = Math.Max(tileIdxX, 0);
        int xMax = Math.Min(tileIdxX + renderWidth, _mapData.mWidth);
        int yMin = Math.Max(tileIdxY, 0);
        int yMax = Math.Min(tileIdxY + renderHeight, _mapData.mHeight);

        // Upper bound of vertices: visible cells times four corners times three layers; empty
        // cells are skipped later, so fewer may be written.
        int size = (yMax - yMin) * (xMax - xMin) * 4 * 3;
        if (size <= 0)//카메라 흔들림 연출이 걸리면 bounds가 NaN이 되어 size = 0일 수 있음.
        {
            // Builds a diagnostic report and returns without touching the mesh. The report holds
            // the call stack, the bounds, the map size and a recomputed camera rectangle.
            // _viewportXY was already stored above, so the same origin is not retried until it
            // changes or ForceRefresh runs.
            StringBuilder sb = new StringBuilder();
            // Frames are appended from the last index down to the first, which lists the outermost
            // caller first.
            int frames = new StackTrace().FrameCount;
            StackTrace st = new StackTrace();
            MethodBase sm = null;
            for (int i = frames; i > 0; --i)
            {
                sm = st.GetFrame(i - 1).GetMethod();
                sb.Append(sm + "\n");
            }
            sb.Append("\n Size : " + size);
            sb.Append("\n tileIdxX : " + tileIdxX + ", tileIdxY : " + tileIdxY);
            sb.Append("\n cameraBounds : " + bounds + " (xMin:" + bounds.xMin + ", xMax:" + bounds.xMax + ", yMin:" + bounds.yMin + ", yMax:" + bounds.yMax + ")");
            sb.Append("\n xMin : " + xMin + ", xMax : " + xMax + ", yMin : " + yMin + ", yMax " + yMax);
            sb.Append("\n mapData mWidth : " + _mapData.mWidth + ", mapData mHeight : " + _mapData.mHeight);
            
            sb.Append("\n manuallySetCameraBounds : " + _manuallySetCameraBounds);

            sb.Append("\n terrainMapDataID : " + mDataID + ", followCameraMapDataID : " + followCamera.terrain.mDataID);
            sb.Append("\n isSameMapData : " + (this._mapData == followCamera.terrain._mapData));
            sb.Append("\n isSameTerrain : " + (this == followCamera.terrain));


            // Repeats a camera-rectangle calculation from the target position, clamped to the
            // follow camera terrain's map bounds, so each intermediate value appears in the
            // report.
            Vector3 targetPos = followCamera.target.transform.position;
            Rect followCameraBounds = followCamera.terrain.mapBounds;
            Rect pixelRect = followCamera.GetCamera.pixelRect;
            float cameraOrthographicSize = followCamera.GetCamera.orthographicSize;
            
            // World view height is twice the orthographic size and width follows the pixel aspect;
            // orthographic size 240 on a 1280 by 720 rect gives 480 by about 853.3.
            float f_cameraAspectRatio = pixelRect.width / pixelRect.height;
            float f_cameraHeight = cameraOrthographicSize * 2f;
            float f_cameraWidth = f_cameraHeight * f_cameraAspectRatio;

            sb.Append("\n\n followCamera Data");
            sb.Append("\n target : " + followCamera.target);
            sb.Append("\n target tp : " + targetPos);
            sb.Append("\n fc terrain bounds : " + followCameraBounds + " (xMin:" + followCameraBounds.xMin + ", xMax:" + followCameraBounds.xMax + ", yMin:" + followCameraBounds.yMin + ", yMax:" + followCameraBounds.yMax + ")");
            sb.Append("\n fc camera pixelRect : " + pixelRect);
            sb.Append("\n fc camera orthographicSize : " + cameraOrthographicSize);
            sb.Append("\n fc aspect : " + f_cameraAspectRatio + ", fc height : " + f_cameraHeight + ", fc width : " + f_cameraWidth);

            targetPos.x = System.Math.Max(targetPos.x, followCameraBounds.xMin + f_cameraWidth / 2);
            targetPos.y = System.Math.Max(targetPos.y, followCameraBounds.yMin + f_cameraHeight / 2);
            sb.Append("\n\n bounds.xMin + fcWidth / 2 : " + (followCameraBounds.xMin + f_cameraWidth / 2));
            sb.Append("\n bounds.yMin + fcHeight / 2 : " + (followCameraBounds.yMin + f_cameraHeight / 2));
            sb.Append("\n result px1, py1 : " + targetPos.x + ", " + targetPos.y);


            targetPos.x = System.Math.Min(targetPos.x, followCameraBounds.xMax - f_cameraWidth / 2);
            targetPos.y = System.Math.Min(targetPos.y, followCameraBounds.yMax - f_cameraHeight / 2);
            sb.Append("\n\n bounds.xMax - fcWidth / 2 : " + (followCameraBounds.xMax - f_cameraWidth / 2));
            sb.Append("\n bounds.yMax - fcHeight / 2 : " + (followCameraBounds.yMax - f_cameraHeight / 2));
            sb.Append("\n result px2, py2 : " + targetPos.x + ", " + targetPos.y);
            
            Rect orthoRectValue = new Rect(targetPos.x - f_cameraWidth / 2f, targetPos.y - f_cameraHeight / 2f, f_cameraWidth, f_cameraHeight);
            sb.Append("\n\n orthoRect : " + orthoRectValue + " (xMin:" + orthoRectValue.xMin + ", xMax:" + orthoRectValue.xMax + ", yMin:" + orthoRectValue.yMin + ", yMax:" + orthoRectValue.yMax + ")");

            ExceptionHandler.Get().HandleException("Terrain2D", sb.ToString());




            return;
        }
        else if (size != _size) {
            _size = size;
            _verts = new Vector3[size];
            _uvs = new Vector2[size];
        }
        
        // setIdx runs across all three layers, so each layer's quads follow the previous layer's
        // in the vertex array; ReserveBuffers relies on this order.
        int setIdx = 0;
        for (int i = 0; i < 3; ++i) {
            MapData.MapTileLayer tileLayer = _mapData.mTiles[i];
            for (int y = yMin; y < yMax; ++y) {
                for (int x = xMin; x < xMax; ++x) {
                    // Tile rows are stored top-down while world y grows upward, so world row y
                    // reads stored row mHeight-1-y; with 20 rows, y 0 reads row 19.
                    int tileID = tileLayer.tiles[_mapData.mHeight - 1 - y, x].aioTileID;
                    // A negative atlas id marks an empty cell, which gets no quad.
                    if (tileID < 0)
                        continue;
                    
                    // Converts the atlas id into a column and a row, then flips the row because
                    // texture coordinates start at the bottom. With 8 tiles per atlas row, id 19
                    // is column 3, row 2. In an atlas 16 tiles tall, that row becomes 13.
                    int aioTilesetX = tileID % _mapData.mAIOTileXCount;
                    int aioTilesetY = tileID / _mapData.mAIOTileXCount;
                    aioTilesetY = _mapData.mAIOHeight / Constants.TILE_SIZE - 1 - aioTilesetY;
                    
                    // Corners go bottom-left, bottom-right, top-right, top-left to match the
                    // triangle order in ReserveBuffers. Layers are placed 200 units apart in
                    // depth: layer 0 at z 0, layer 2 at z -400.
                    _verts[setIdx].Set(x * Constants.TILE_SIZE, y * Constants.TILE_SIZE, -i * 200);
                    _verts[setIdx + 1].Set((x + 1) * Constants.TILE_SIZE, y * Constants.TILE_SIZE, -i * 200);
                    _verts[setIdx + 2].Set((x + 1) * Constants.TILE_SIZE, (y + 1) * Constants.TILE_SIZE, -i * 200);
                    _verts[setIdx + 3].Set(x * Constants.TILE_SIZE, (y + 1) * Constants.TILE_SIZE, -i * 200);

                    // UVs are computed in half-texel units and inset by half a texel on each side,
                    // keeping samples inside the tile's own atlas cell. With tile size 32 and
                    // atlas width 256, column 3 spans 193/512 to 255/512, texels 96.5 to 127.5.
                    float texXMin = (aioTilesetX * Constants.TILE_SIZE * 2 + 1) / (float)(tileSetWidth * 2);
                    float texXMax = texXMin + (float)(Constants.TILE_SIZE * 2 - 2) / (float)(tileSetWidth * 2);
                    float texYMin = (aioTilesetY * Constants.TILE_SIZE * 2 + 1) / (float)(tileSetHeight * 2);
                    float texYMax = texYMin + (float)(Constants.TILE_SIZE * 2 - 2) / (float)(tileSetHeight * 2);


                    _uvs[setIdx].Set(texXMin, texYMin);
                    _uvs[setIdx + 1].Set(texXMax, texYMin);
                    _uvs[setIdx + 2].Set(texXMax, texYMax);
                    _uvs[setIdx + 3].Set(texXMin, texYMax);
                    
                    setIdx += 4;
                }
            }
            // Stores the cumulative quad count after this layer, the form ReserveBuffers expects.
            indicesCount[i] = setIdx / 4;
        }

        Rect overBounds = bounds;

        //scissor box크기가 화면크기와 다른관계로(ScissorBoxScaler.cs) overBounds는 원래 camera bounds보다 적당히 여유로운크기로 하기 위해 키운 값이다.
        overBounds.xMin = overBounds.xMin - 4 * 32;
        overBounds.yMin = overBounds.yMin - 8 * 32;
        // Rect's xMin and yMin setters keep the opposite edge fixed, so the two lines above
        // already widened the rect. Together with these additions the net margins are 128 units
        // left, 512 right, 256 below and 256 above.
        overBounds.width = overBounds.width + 4 * 32 * 4;
        overBounds.height = overBounds.height + 8 * 32;
        
        // Item tiles outside the enlarged area lose their renderers first, then tiles inside it
        // that have none get one.
        DetachOverBounds(overBounds);
        AttachInBounds(overBounds);

        // Must run after the vertex loop, which fills indicesCount.
        ReserveBuffers(indicesCount);

        // Clearing before assigning vertices drops the old triangle lists, which may refer to more
        // vertices than the new array holds.
        mesh.Clear();
        mesh.subMeshCount = 3;
        mesh.vertices = _verts;
        mesh.uv = _uvs;
        mesh.SetTriangles(_indices[0], 0);
        mesh.SetTriangles(_indices[1], 1);
        mesh.SetTriangles(_indices[2], 2);

        // Every material slot gets the map's atlas as main texture and a white tint on each
        // rebuild.
        foreach (Material mat in _meshRenderer.materials) {
            mat.color = Color.white;
            mat.mainTexture = _mapData.mTileSource;
        }

        // The cache clear postponed by Load starts only once the new map has been drawn.
        if (_reserveClearCache) {
            _reserveClearCache = false;
            CoroutineManager.Perform(UnloadAssetsSlowly(), true);
        }
    }    

    /// <summary>
    /// Converts the rect into a tile range and gives a renderer to each item tile in that range
    /// that has none. Cells off the map are skipped. A tile spanning several cells is handled once,
    /// because its renderer is set after the first cell.
    /// </summary>
    private void AttachInBounds(Rect bounds) {
        if (_mapData == null) return;
        
        int height = (int)(bounds.height  / Constants.TILE_SIZE);
        int width = (int)(bounds.width / Constants.TILE_SIZE);
        int tileX = (int)(bounds.xMin / Constants.TILE_SIZE);
        int tileY = (int)(bounds.yMin / Constants.TILE_SIZE);
        
        for (int y = tileY; y < tileY + height; y++) {
            if (y < 0) continue;
            if (y >= _mapData.mHeight) break;
            
            for (int x = tileX; x < tileX + width; x++) {
                if (x < 0) continue;
                if (x >= _mapData.mWidth) break;
     
                // Reads the grid with a flipped row, like the tile layers in UpdateTiles.
                ItemTile itemTile = itemTiles[_mapData.mHeight - 1 - y, x];
                if (itemTile != null && itemTile.renderer == null) { 
                    itemTile.MakeItemTileRenderer();
                    itemTile.AdjustRendererPos();
                }
            }
        }
    }
    
    /// <summary>
    /// Detaches the renderer of every pooled item tile whose position lies outside the rect grown
    /// by 32 units per side. Walks the pool from its end, so entries removed during the loop do not
    /// shift the ones still to visit.
    /// </summary>
    private void DetachOverBounds(Rect bounds) {
        const float ELLIPSE_RADIUS = 32f;
        bounds.xMin -= ELLIPSE_RADIUS;
        bounds.yMin -= ELLIPSE_RADIUS;
        bounds.width += ELLIPSE_RADIUS * 2f;
        bounds.height += ELLIPSE_RADIUS * 2f;

        for (int i=itemTilePool.Count-1; i>=0; i--) {
            Transform t = itemTilePool[i];

            // Let's use rect instead of ellipse to reduce calc cost.
            if (bounds.Contains(t.transform.position) == false) {
                // Every pooled transform is expected to carry an ItemTileUnit that links back to
                // its item tile.
                ItemTileUnit unitScript= t.GetComponent<ItemTileUnit>();
                unitScript.itemTile.DetachRenderer(this);
            }
        }
    }

    /// <summary>
    /// Checks the grid cell one step in dir from the unit. A blocked or off-map cell fails. For a
    /// player, when item tiles are enabled, a movable item tile on that cell decides the result by
    /// whether it can be pushed in that direction.
    /// </summary>
    public bool IsMovable(MovableUnit unit, Vector2 dir) {    
        Vector2 pos = unit.gridPos + dir;

        // checks whether unit can be located without outer rect and can walk tile.
        if (IsCollideWith(unit, (int)pos.x, (int)pos.y)) 
            return false;    // unit can't be located

        
        // items tile 체크
        if (Scene_Game.Get().room.troom.enableItemTile && unit is PlayerUnit) {
            // Grid coordinates are scaled by 32 into game position; CollideItemTile divides by
            // TILE_SIZE to get back to a cell.
            ItemTile tile = CollideItemTile(new Vector2(pos.x * 32f, pos.y * 32f)); 
            if (tile != null &&  tile.data.isMovableTile) { //tile.gridPos == pos 처리
                return tile.renderer.IsPushable(dir);
            }
        }

        return true;
    }



    /// <summary>
    /// Returns true when the cell blocks the unit. Checks run in order: off the map, then a
    /// non-walkable static cell, then item tile rules. A cell with no item tile, or with item tiles
    /// disabled, is free.
    /// </summary>
    public bool IsCollideWith(MovableUnit unit, int x, int y) {
        if (_mapData == null)
            return false;
       
        if (x < 0 || y < 0 || x >= _mapData.mWidth || y >= _mapData.mHeight) {
            return true;
        }
        
        if (!_mapData.mMovables[y, x])
            return true;    // tile can't be location

        // items tile 체크
        if (Scene_Game.Get().room.troom.enableItemTile) {
            ItemTile tile = CollideItemTile(new Vector2(x * 32, y * 32)); 
            if (tile != null) {
                if (tile.data.isMovableTile) {
                    // A movable tile on the unit's own current cell counts as blocking.
                    if (unit.gridPos.x == x && unit.gridPos.y == y) { //자기자신 예외처리
                        return true;
                    }
                }

                // A tile with a walk mission blocks the unit until the mission succeeds; only then
                // are the canWalk rules below applied.
                if (tile.data.canWalkMission != ResourceItemTile.CanWalkMission.NONE) {
                    if (CanWalkMissionSuccess(unit, tile.data.canWalkMission) == false) {
                        return true;
                    }
                }

                // Each branch returns whether the unit is blocked. ONLY_USER_VISIBLE blocks
                // human-tagged units, ONLY_MONSTER_VISIBLE blocks the others, and ONLY_CLIENT_AI
                // blocks client-AI NPCs. Any other value blocks only when it equals NONE.
                if (tile.data.canWalk == (int)ResourceItemTile.CanWalk.ONLY_USER_VISIBLE) {
                       return Constants.EnemyTag.IsHuman(unit.unitInfo.enemyTag);
                } else if (tile.data.canWalk == (int)ResourceItemTile.CanWalk.ONLY_MONSTER_VISIBLE) {
                    return !Constants.EnemyTag.IsHuman(unit.unitInfo.enemyTag);
                } else if (tile.data.canWalk == (int)ResourceItemTile.CanWalk.ONLY_CLIENT_AI) {
                    NpcUnit npc = unit as NpcUnit;
                    return (npc != null && npc.isClientAI);
                } else {
                    return tile.data.canWalk == (int)ResourceItemTile.CanWalk.NONE;
                }                              
            }
        }

        return false;
    }

    /// <summary>
    /// Only Mode37HaveKey is checked. It passes for the local player when the room runs the escape
    /// mode manager and that manager reports the key. Every other mission passes.
    /// </summary>
    bool CanWalkMissionSuccess(MovableUnit unit, ResourceItemTile.CanWalkMission mission) {
        switch (mission) {
            case ResourceItemTile.CanWalkMission.Mode37HaveKey:
                Mode37Manager_ESCAPE mode = Scene_Game.Get().room.modeManager as Mode37Manager_ESCAPE;
                return  (unit.isMe && mode != null && mode.playerHasKey == true);
        }

        return true;
    }
	
	/// <summary>
	/// Loads a map resource by id and throws if it does not exist. Then it destroys the previous
	/// map objects and resets the item tile grid, timers and pool. It also clears pooled marks,
	/// rebuilds objects from the map, forces a mesh refresh and postpones the asset cache clear.
	/// Reloading the same id reuses the parsed MapData.
	/// </summary>
	public void Load(int resourceID, int level = -1, bool createNPC = false, bool createEnemy = false) {
		ResourceMap resource = ResourceManager.Get().getMapByID(resourceID);
		if (resource == null) {
			throw new UnityException(String.Format("ResourceMap(resourceID={0}) not exist", resourceID));
		}

        // Compared before mDataID is overwritten on the next line.
        bool isNewMap = resourceID != mDataID;
        mDataID = resourceID;
        for (int i = 0; i < mapObjects.Count; ++i) {
            GameObject obj = mapObjects[i];
            UnityEngine.Object.Destroy(obj);
        }
        mapObjects.Clear();

        Utility.Log(String.Format("Load {0} Map File", resource.fileName));

        if (isNewMap) {
            // The replaced map is kept so UnloadAssetsSlowly can release its texture later.
            _oldMapData = _mapData;
            _mapData = new MapData(resource.fileName);
            // Point filtering keeps atlas tiles sharp; the half-texel UV inset in UpdateTiles
            // keeps samples inside each tile.
            _mapData.mTileSource.filterMode = UnityEngine.FilterMode.Point;
        }

		// The grid is recreated after _mapData may have changed, so its dimensions match the
		// current map.
		itemTiles = new ItemTile[_mapData.mHeight, _mapData.mWidth];
        nowItemTiles.Clear();
        _itemTileTimerDic.Clear();
        if (itemTilePool != null) {
            itemTilePool.DespawnAll();
        }
        ClearSecretMarksAndGoals();

        InitMapObjects(level, createNPC, createEnemy);
        
        // Forces the next UpdateTiles to rebuild even if the camera has not moved.
        ForceRefresh();

        ClearMapCache(false);
    }

    /// <summary>
    /// With true, drops the current map's texture reference and starts the unload at once. With
    /// false, sets a flag so the unload waits until the next completed mesh rebuild.
    /// </summary>
    public void ClearMapCache(bool clearCurrentData = true) {
        if (clearCurrentData) { 
            if (_mapData != null) _mapData.mTileSource = null;
            CoroutineManager.Perform(UnloadAssetsSlowly(), true);
        } else {
             _reserveClearCache = true;
        }
    }
    
    IEnumerator UnloadAssetsSlowly() {
        if (_oldMapData != null) {
            _oldMapData.mTileSource = null;
        }
        _oldMapData = null;
        // UnloadUnusedAssets frees only assets nothing references any more, which is why the
        // texture references are cleared first.
        AsyncOperation ao = Resources.UnloadUnusedAssets();
        ao.priority = 1;
        yield return ao;
    }



    private void ForceRefresh() {
        // float.MinValue never equals a tile-aligned integer origin, so the next UpdateTiles
        // passes its early return.
        _viewportXY = new Vector2(float.MinValue, float.MinValue);;  // Force refresh tiles
    }    


    /// <summary>
    /// Applies field data: name, id, flags and item tiles parsed from tField.itemTileBytes. Tiles
    /// go straight through SetTile, so no old-tile cleanup or refresh happens here. Unknown tile
    /// ids are skipped. Resetable tiles are recorded for ResetItemTiles, and FIELD_JOINED is
    /// dispatched at the end.
    /// </summary>
    public void HandleTField(global::sylefen.TField tField) {
        resetableItemTileInfos.Clear();
        name = tField.name;
        mID = tField.id;
 
        mFlags = tField.flags;

        List<Utility.TileInfo> list = Utility.parseItmeTile(tField.itemTileBytes);

        for (int i = 0; i < list.Count; ++i) {
            Utility.TileInfo info = list[i];
            ItemTile itemTile = new ItemTile(info.tileID);

            if (itemTile.data == null) {
                continue;
            }

            SetTile(info.x, info.y, itemTile.data.sizeX, itemTile.data.sizeY, itemTile);

            itemTile.posX = info.x;
            itemTile.posY = info.y;

            // A resetable value above zero is a group id; the placement is recorded under that
            // group.
            if (itemTile.data.resetable > 0) {
                if (resetableItemTileInfos.ContainsKey(itemTile.data.resetable)) {
                    resetableItemTileInfos[itemTile.data.resetable].Add(info);
                } else {
                    resetableItemTileInfos.Add(itemTile.data.resetable, new List<Utility.TileInfo>() { info });
                }
            }
        }
        
        GameManager.Get().dispatchEvent(new GameEvent(GameEventType.FIELD_JOINED, this));
    }
            

    
    /// <summary>
    /// Only the flags change; item tiles placed by HandleTField stay as they are.
    /// </summary>
    public void HandleFieldUpdated(sylefen.TField tField) {
        mFlags = tField.flags;
    }
    

    /// <summary>
    /// Walks the map's object list and skips objects whose param is below level. With level 3,
    /// param 2 is skipped and param 3 kept; the default -1 keeps every non-negative param. The
    /// first matching name branch applies. The catch-mode and fashion-mode passes below then run
    /// for every object.
    /// </summary>
    public void InitMapObjects(int level = -1, bool createNPC = false, bool createEnemy = false) {
        ModeManager_Offline offlineManager = Scene_Game.Get().room.modeManager as ModeManager_Offline;

        for (int i = 0; i < _mapData.mObjects.Count; i++) {
            MapData.MapObject mapObject = _mapData.mObjects[i];

            if (mapObject.param < level) {
                continue;
            }

            // The exact name "Obj_tree0.txt" maps to tile 1000. Without this branch it would fall
            // into the case-insensitive "obj_" branch, where "tree0" fails to parse.
            if (mapObject.name.Equals("Obj_tree0.txt")) {
                PutItemTile(new Vector2(mapObject.x, mapObject.y), 1000, false);
            } else if (mapObject.name.StartsWith("obj_tree")) {
                int tileId;
                bool result;
                // Strips the prefix and extension: "obj_tree5.txt" becomes "5" and places tile
                // 1005; a name that does not parse is skipped.
                result = int.TryParse(mapObject.name.Replace("obj_tree", String.Empty).Replace(".txt", String.Empty), out tileId);
                if (result) {
                    PutItemTile(new Vector2(mapObject.x, mapObject.y), 1000 + tileId, false);
                }
            } else if (mapObject.name.StartsWith("MapObject_")) {
                // Uses the remainder of the name as the sprite name, so "MapObject_foo.txt" spawns
                // sprite "foo.txt".
                PutMapObject(new Vector2(mapObject.x, mapObject.y), mapObject.name.Replace("MapObject_", string.Empty), mapObject.selectedActionName);
            } else if (mapObject.name.ToLower().StartsWith("obj_")) {
                int tileId;
                bool result;
                result = int.TryParse(mapObject.name.Substring("obj_".Length).Replace(".txt", String.Empty), out tileId);
                if (result) {
                    PutItemTile(new Vector2(mapObject.x, mapObject.y), tileId, false);
                }
            } else if (offlineManager != null && (mapObject.name.StartsWith("NPC") || mapObject.name.StartsWith("ENEMY"))) {
                if (createNPC && mapObject.name.StartsWith("NPC")) {
                    // int.Parse throws on a non-numeric suffix; "NPC12" creates unit 12 when that
                    // unit resource exists.
                    int resourceNPCID = int.Parse(mapObject.name.Substring(3));
                    ResourceUnit resource = ResourceManager.Get().getUnitByID(resourceNPCID);
                    if (resource != null) {
                        offlineManager.CreateUnit(resourceNPCID, 2, mapObject.x, mapObject.y);
                    }

                } else if (createEnemy && mapObject.name.StartsWith("ENEMY")) {
                    int resourceEnemyID = int.Parse(mapObject.name.Substring(5));
                    ResourceUnit resource = ResourceManager.Get().getUnitByID(resourceEnemyID);
                    if (resource != null) {
                        offlineManager.CreateUnit(resourceEnemyID, 1, mapObject.x, mapObject.y);
                    }
                }
            } else if (mapObject.sourceType == MapData.ObjectType.GATE){
                // Only gates that run automatically get a trigger box.
                if (mapObject.eventRunType.CompareTo(MapData.EventRunType.AUTO) == 0) {
                    GameObject eventBox = new GameObject(mapObject.name);
                    eventBox.transform.SetParent(Scene_Game.Get().mapObjects.transform);
                    eventBox.gameObject.layer = LayerMask.NameToLayer(Constants.LayerName.MAP_OBJECT);
                    BoxCollider2D collider = eventBox.AddComponent<BoxCollider2D>();

                    // Map objects use a top-left origin with y growing downward, so the box is
                    // centred and flipped; with map height 640, y 100 and height 64, the centre y
                    // is 508.
                    eventBox.transform.position = new Vector3(mapObject.x + mapObject.width / 2f, mapBounds.height - mapObject.y - mapObject.height / 2f, 0);
                    if (mapObject.name.StartsWith("SLIPINGAREA")) {
                        collider.size = new Vector2(mapObject.width - 24, mapObject.height - 24);   //유저 캐릭터의 크기를 고려하여 작게만든다. 상하좌우 12씩.
                    } else {
                        collider.size = new Vector2(mapObject.width, mapObject.height);
                    }
                    collider.isTrigger = true;
                    MapObjectTrigger trigger = eventBox.AddComponent<MapObjectTrigger>() as MapObjectTrigger;
                    // Kept in mapObjects so the next Load destroys it and the name lookups can
                    // find it.
                    eventBox.transform.tag = "MapObjectTrigger";
                    trigger.mObject = mapObject;
                    mapObjects.Add(eventBox);
                }

                if (mapObject.name.Equals("GOAL")) {
                    PutMapObject(new Vector2(mapObject.x, mapObject.y), "goal.txt", "down_idle");
                }

                // In OX_SURVIVAL, an unscaled animation object shows the goal sprite, and any
                // other scale shows the sprite named after the "ANIMATION_" suffix.
                if (mapObject.name.StartsWith("ANIMATION_") && Scene_Game.Get().room.mode == Constants.RoomMode.OX_SURVIVAL) {
                    if (mapObject.scaleX == 1 && mapObject.scaleY == 1) {   //O 그림
                        PutMapObject(new Vector2(mapObject.x, mapObject.y), "goal.txt", "down_idle");
                    } else {
                        PutMapObject(new Vector2(mapObject.x, mapObject.y), mapObject.name.Substring("ANIMATION_".Length), "down_idle");
                    }
                }
            }

            // Catch mode records world positions, centred and flipped like trigger boxes, for the
            // escape point and the switches.
            if (Scene_Game.Get().room.mode == Constants.RoomMode.CATCH_MODE) {
                Vector2 position = new Vector2(mapObject.x + mapObject.width / 2, mapBounds.height - mapObject.y - mapObject.height / 2);
                if (mapObject.name == "ESCAPE") {
                    Scene_Game.Get().catchEscapePos = position;
                } else if (mapObject.name.StartsWith("CT_SWITCH_")) {
                    int id = int.Parse(mapObject.name.Substring("CT_SWITCH_".Length));
                    // The three-slot array is allocated only while empty, so switch ids must be 0
                    // to 2 or the assignment below throws.
                    if (Scene_Game.Get().catchSwitchPos.Length == 0) {
                        Scene_Game.Get().catchSwitchPos = new Vector2[3];
                    }
                    Scene_Game.Get().catchSwitchPos[id] = position;
                }
            }

            if (Scene_Game.Get().room.mode == Constants.RoomMode.BOOTH_MODE3_FASHION) {
                Mode49Manager_BOOTH_MODE_FASHION fashionManager = Scene_Game.Get().room.modeManager as Mode49Manager_BOOTH_MODE_FASHION;
                if (fashionManager == null) {
                    // Returns from the whole method, so no later map objects are processed.
                    return;
                }
                GameObject unitGameObject = null;

                // Each prefix picks an accessory type, and the numeric suffix is parsed with
                // int.Parse, which throws on anything else.
                if (mapObject.name.StartsWith("CHANGE_ORA")) {
                    int resourceNPCID = int.Parse(mapObject.name.Replace("CHANGE_ORA_", string.Empty));
                    unitGameObject = fashionManager.CreateUnit(resourceNPCID, ResourceItem.AccType.AURA, mapObject.x, mapObject.y);
                } else if (mapObject.name.StartsWith("CHANGE_NCARD")) {
                    int resourceNPCID = int.Parse(mapObject.name.Replace("CHANGE_NCARD_", string.Empty));
                    unitGameObject = fashionManager.CreateUnit(resourceNPCID, ResourceItem.AccType.NAME_TAG, mapObject.x, mapObject.y);
                } else if (mapObject.name.StartsWith("CHANGE_WING")) {
                    int resourceNPCID = int.Parse(mapObject.name.Replace("CHANGE_WING_", string.Empty));
                    unitGameObject = fashionManager.CreateUnit(resourceNPCID, ResourceItem.AccType.WING, mapObject.x, mapObject.y);
                } else if (mapObject.name.StartsWith("CHANGE_SKIN")) {
                    int resourceNPCID = int.Parse(mapObject.name.Replace("CHANGE_SKIN_", string.Empty));
                    unitGameObject = fashionManager.CreateUnit(resourceNPCID, ResourceItem.AccType.CHAT_BALLOON, mapObject.x, mapObject.y);
                }
                if (unitGameObject != null) {
                    mapObjects.Add(unitGameObject);
                }
            }
        }
    }
    
    
    /// <summary>
    /// The position is cast to int before the integer division. Because the cast truncates toward
    /// zero, an x of -10 maps to column 0 instead of being rejected. Off-map cells return null.
    /// </summary>
    public ItemTile GetItemTile(Vector2 gamePos) {
        int tileX = (int)gamePos.x / Constants.TILE_SIZE;
        int tileY = (int)gamePos.y / Constants.TILE_SIZE;
        
        if (tileX < 0 || tileX >= _mapData.mWidth || tileY < 0 || tileY >= _mapData.mHeight ) {
            return null;
        }
        
        return itemTiles[tileY, tileX];
    }    

    /// <summary>
    /// Scans rows, then columns, and returns the first cell whose tile has this data id; a
    /// multi-cell tile is found at its lowest-indexed cell.
    /// </summary>
    public ItemTile GetItemTile(int id) {        
        for (int y = 0; y < _mapData.mHeight; y++) {
            for (int x = 0; x < _mapData.mWidth; x++) {
                ItemTile itemTile = itemTiles[y, x];
                if (null == itemTile) continue;

                if(itemTile.data.id == id) {
                    return itemTile;
                } 
            }
        }

        return null;
    }


    /// <summary>
    /// editor 용. PutItemTile(Vector2 gamePos, int tileID, true)와 inspector에서 타입달라서 오버로딩 대신 옵션 숫자 증가.
    /// </summary>
    public void PutItemTile(Vector2 gamePos, int tileID, bool forceUpdate = false, int scaleX = -1, int scaleY = -1) {
        // A negative tileID places null, which clears the cell; an id without resource data is
        // logged and nothing changes.
        ItemTile itemTile;

        if (tileID < 0 ) {
            itemTile = null;
        } else if((itemTile = new ItemTile(tileID)) == null) {
            return;
        }

        if (itemTile != null && itemTile.data == null) {
            Utility.Log(string.Format("Terrain2D::putItemTile Failed to find itemTile(dataID={0})", tileID));
            return;
        }


        SetItemTile(gamePos, itemTile, true, -1, -1);

        // With forceUpdate the mesh and renderers are rebuilt immediately instead of on the next
        // LateUpdate.
        if (forceUpdate) {
            ForceRefresh();
            UpdateTiles();
        }

        // SwitchImmediate effects run right after placement; a null tile is ignored.
        HandleItemTileGen(itemTile);
    }


    /// <summary>
    /// Places a tile at the cell under gamePos. Off-map positions and a tile with the same data id
    /// as the current one do nothing. Otherwise the old tile's timer, list entry and footprint are
    /// removed and its renderer detached a frame later. The new footprint, position and scale are
    /// then written, and a refresh is forced.
    /// </summary>
    public void SetItemTile(Vector2 gamePos, ItemTile tile, bool detachRender = true, int scaleX = -1, int scaleY = -1) {
        int tileX = (int)gamePos.x / Constants.TILE_SIZE;
        int tileY = (int)gamePos.y / Constants.TILE_SIZE;
        
        if (tileX < 0 || tileX >= _mapData.mWidth || tileY < 0 || tileY >= _mapData.mHeight) {
            return;
        }
        
        ItemTile oldTile = itemTiles[tileY, tileX];
        if (null != oldTile) {
            if (tile != null && oldTile.data.id == tile.data.id) {
                return;
            }

            if (_itemTileTimerDic.ContainsKey(oldTile)) {
                Timer timer = _itemTileTimerDic[oldTile];
                _itemTileTimerDic.Remove(oldTile);
                timer.Reset();
            }

            if (nowItemTiles.Contains(oldTile)) {
                nowItemTiles.Remove(oldTile);
            }

            if (detachRender) {
                Utility.DoAfterFrame(() => oldTile.DetachRenderer(this));
            }
            // The old footprint is cleared using the old tile's own stored position and size,
            // which can extend beyond the cell being replaced.
            SetTile(oldTile.posX, oldTile.posY, oldTile.data.sizeX, oldTile.data.sizeY, null);
        }

        // A null tile clears a 1x1 footprint.
        int sizeX = tile != null ? tile.data.sizeX : 1;
        int sizeY = tile != null ? tile.data.sizeY : 1;

        SetTile(tileX, tileY, sizeX, sizeY, tile);

        if (tile != null) {
            tile.posX = tileX;
            tile.posY = tileY;
            tile.scaleX = scaleX;
            tile.scaleY = scaleY;
        }

        ForceRefresh();
    }


    /// <summary>
    /// Writes tile into a footprint centred on (x, y) that extends (size+1)/2-1 cells each way.
    /// Size 1 or 2 covers one cell, size 3 or 4 covers three, so even sizes cover one fewer. The
    /// footprint must lie inside the grid or the write throws IndexOutOfRangeException.
    /// </summary>
    private void SetTile(int x, int y, int sizeX, int sizeY, ItemTile tile) {
        int HorizontalDeltaToBorder = (sizeX + 1) / 2 - 1;
        int VerticalDeltaToBorder = (sizeY + 1) / 2 - 1;

        for (int i = -HorizontalDeltaToBorder; i <= HorizontalDeltaToBorder; i++) {
            for (int j = -VerticalDeltaToBorder; j <= VerticalDeltaToBorder; j++) {
                itemTiles[y + j, x + i] = tile;
            }
        }

        if (null != tile) {
            // Appended once per call, whatever the footprint size.
            nowItemTiles.Add(tile);
        }
    }

    
    /// <summary>
    /// Replaces the grid with an empty one of the same size, despawns every pooled item tile
    /// renderer and drops all timers.
    /// </summary>
    public void ClearItemTiles() {
        itemTiles = new ItemTile[_mapData.mHeight, _mapData.mWidth];
        if (itemTilePool != null) {
            itemTilePool.DespawnAll();
        }
        _itemTileTimerDic.Clear();
    }

    /// <summary>
    /// Despawns pooled map objects chosen by the predicate. Secret place marks are stopped, lose
    /// their mark component and are despawned. Other sprites get the default shader restored, and
    /// only those using "portal.png" are despawned.
    /// </summary>
    public void ClearSecretMarksAndGoals() {
        if (_mapObjectPool != null) {
            _mapObjectPool.DespawnAll(delegate(Transform t) {
                SecretPlaceMark mark = t.GetComponent<SecretPlaceMark>();
                if (mark != null) {
                    mark.Stop();
                    UnityEngine.Object.Destroy(mark);
                    return true;
                } else {
                    //이런 경우가 있다.
                    GameSprite gs = t.GetComponent<GameSprite>();

                    // Undoes the additive shader PutMapObject sets for marks, since pooled objects
                    // are reused for other sprites.
                    if (gs.spriteRenderer != null && gs.spriteRenderer.material.shader.name != "Sprites/Default") {
                        gs.spriteRenderer.material.shader = Shader.Find("Sprites/Default");
                    }

                    if (gs != null && gs.resourceSprite.sourceName == "portal.png") {
                        return true;
                        //GS는 종류에 상관없이 가져오는게 잇어서 그냥 확실하게 id가 portal.png 인객체만 가져온다.
                    }


                    return false;
                }
            });
        }
    } 
    
    /// <summary>
    /// Same cell lookup as GetItemTile, but it also returns null before any map is loaded.
    /// </summary>
    public ItemTile CollideItemTile(Vector2 gamePos) {
        if (_mapData == null) {
            return null;
        }
        int tileX = (int)gamePos.x / Constants.TILE_SIZE;
        int tileY = (int)gamePos.y / Constants.TILE_SIZE;
        
        if (tileX < 0 || tileX >= _mapData.mWidth || tileY < 0 || tileY >= _mapData.mHeight) {
            return null;
        }
        
        return itemTiles[tileY, tileX];
    }

    /// <summary>
    /// Spawns a pooled sprite at the centre of the tile under gamePos, flipped to world y. With
    /// TILE_SIZE 32 and 20 rows, gamePos (64, 96) gives (80, 528). Does nothing if the pool, the
    /// spawned object or its GameSprite is missing.
    /// </summary>
    private void PutMapObject(Vector2 gamePos, string name, string action) {
        if (_mapObjectPool == null) {
            _mapObjectPool = PathologicalGames.PoolManager.Pools["MapObject"];
        }
        
        if (_mapObjectPool == null) {
            return;       
        }
        
        Transform mapObjectT = _mapObjectPool.Spawn("MapObject");
        if (mapObjectT == null) {
            return;
        }

        GameObject mapObject = mapObjectT.gameObject;
        GameSprite gs = mapObject.GetComponent<GameSprite>();
        
        if (gs == null) {
            return;
        }
        
        gs.SetOriginPosition((Vector3) new Vector2(gamePos.x + Constants.TILE_SIZE / 2, _mapData.mHeight * Constants.TILE_SIZE - gamePos.y - Constants.TILE_SIZE / 2)); 
        gs.resourceSprite = ResourceManager.Get().GetSprite(name);
        gs.actionName = action;

        // Secret place marks draw additively and take their id from the file name:
        // "secretplacemark3.txt" gives 3, and an unparsable suffix leaves 0.
        if (name.StartsWith("secretplacemark")) {
            if (gs.spriteRenderer != null && gs.spriteRenderer.material.shader.name != "Particles/Additive") {
                    gs.spriteRenderer.material.shader = Shader.Find("Particles/Additive");
            }
            
            SecretPlaceMark mark = mapObject.gameObject.AddComponent<SecretPlaceMark>() as SecretPlaceMark;
            string markName = System.IO.Path.GetFileNameWithoutExtension(name);
            int placeId = 0;
            int.TryParse(markName.Substring("secretplacemark".Length), out placeId);
            mark.Initialize(gs, placeId);
            mark.Play();
        } else {
            gs.Play();
        }
    }

    private void HandleItemTileGen(ItemTile itemtile) {
        if (itemtile == null || itemtile.data == null || itemtile.data.effects == null) {
            return;
        }

        for (int i = 0; i < itemtile.data.effects.Count; i++) {
            ResourceItemTile.Effect eff = itemtile.data.effects[i];
            if (eff.type == ResourceItemTile.EffectType.SwitchImmediate) {
                ChangeItemTile(itemtile, eff);
            }
        }
    }

    /// <summary>
    /// When the tile has an active renderer, the effect switches it in place. Otherwise the tile is
    /// replaced by the tile with the effect's paramInt id, at its own cell, with an immediate
    /// refresh.
    /// </summary>
    public void ChangeItemTile(ItemTile itemtile, ResourceItemTile.Effect effect) {
        if (itemtile.renderer != null && itemtile.renderer.isActiveAndEnabled) {
            itemtile.Switch(effect.paramFloat, effect.paramInt);
        } else {
            //ItemTile 렌더러가 없는 데 스위치 걸면 무조건 렌더러 설치하도록 바뀔 듯. 
            PutItemTile(new Vector2(itemtile.posX, itemtile.posY) * Constants.TILE_SIZE, effect.paramInt, true);
        }
         
    }

    /// <summary>
    /// Deactivates every pooled mark with this id; the default 0 also matches marks whose name
    /// suffix did not parse.
    /// </summary>
    public void HideSecretPlaceMark(int id = 0) {
        if (_mapObjectPool == null) {
            return;
        }

        for (int i = 0; i < _mapObjectPool.Count; i++) {
            SecretPlaceMark secrelPlaceMark = _mapObjectPool[i].GetComponent<SecretPlaceMark>();
            if (secrelPlaceMark != null && secrelPlaceMark.id == id) {
                Utility.SetActive(secrelPlaceMark, false);
            }
        }
    }

    /// <summary>
    /// Counterpart of HideSecretPlaceMark: reactivates every pooled mark with this id.
    /// </summary>
    public void ShowSecretPlaceMark(int id = 0) {
        if (_mapObjectPool == null) {
            return;
        }
        for (int i = 0; i < _mapObjectPool.Count; i++) {
            SecretPlaceMark secrelPlaceMark = _mapObjectPool[i].GetComponent<SecretPlaceMark>();
            if (secrelPlaceMark != null && secrelPlaceMark.id == id) {
                Utility.SetActive(secrelPlaceMark, true);
            }
        }
    }

    /// <summary>
    /// Exact name match; returns the first match, or null if there is none.
    /// </summary>
    public GameObject GetMapObjectByName(string name) {
        for (int i = 0; i < mapObjects.Count; i++) {
            if(mapObjects[i].name == name) {
                return mapObjects[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first object whose name starts with the prefix, or null.
    /// </summary>
    public GameObject GetMapObjectStarteWith(string name) {
        for (int i = 0; i < mapObjects.Count; i++) {
            if (mapObjects[i].name.StartsWith(name)) {
                return mapObjects[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Collects every object whose name starts with the prefix; an empty list when none match.
    /// </summary>
    public List<GameObject> GetMapObjectsStarteWith(string name) {
        List<GameObject> goList = new List<GameObject>();
        for (int i = 0; i < mapObjects.Count; i++) {
            if (mapObjects[i].name.StartsWith(name)) {
                goList.Add(mapObjects[i]);
            }
        }

        return goList;
    }

    /// <summary>
    /// Returns the centre of the first map object with this name in flipped world coordinates, like
    /// the trigger boxes. Vector3.zero means not found, which cannot be told apart from an object
    /// at the origin.
    /// </summary>
    public Vector3 GetObjectPos(string name) {
        for (int i = 0; i < mapData.mObjects.Count; i++) {
            MapData.MapObject mapObject = mapData.mObjects[i];
            if (mapObject.name == name) {
                return new Vector3(mapObject.x + mapObject.width / 2, mapBounds.height - mapObject.y - mapObject.height / 2);
            }
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Restores a reset group. Every grid cell holding a tile of this group is cleared, and the
    /// placements recorded by HandleTField are then put back. Clearing one cell of a multi-cell
    /// tile removes its whole footprint, so the remaining cells are already null when reached.
    /// </summary>
    public void ResetItemTiles(int resetId) {
        for (int y = 0; y < _mapData.mHeight; y++) {
            for (int x = 0; x < _mapData.mWidth; x++) {
                ItemTile itemTile = itemTiles[y, x];
                if (itemTile != null && itemTile.data != null && itemTile.data.resetable == resetId) {
                    PutItemTile(new Vector2(x * 32, y * 32), -1, false);
                }
            }
        }

        List<Utility.TileInfo > list;
        // A group with no recorded placements is only cleared.
        resetableItemTileInfos.TryGetValue(resetId, out list);

        if (list == null) {
            return;
        }

        for (int i = 0; i< list.Count; ++i) {
            Utility.TileInfo info = list[i];
            PutItemTile(new Vector2(info.x * 32, info.y * 32), info.tileID, false);
        }
    }


}
