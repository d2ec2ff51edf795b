/*
 * The constructor reads a whole map from XML in one pass: three tile layers, a movable grid and a
 * list of objects. Any missing row, cell or layer takes a default, so the arrays always have the
 * full declared size. It throws UnityException when the file cannot be loaded, and lets parse
 * errors escape. After construction the data is only read. The object lookups scan the list in
 * file order, so the first match wins.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

// 맵 파일 (ResourceMap.fileName, 에셋 번들 maps/* 또는 Resources 에서 읽는다).
// 타일은 TILE_SIZE(32) 픽셀, 좌표는 게임 좌표 (픽셀, y 는 위에서 아래로).
//
// <Map width="타일 수" height="타일 수" tileset="AIO 타일셋 텍스처 경로" tilesetWidth="픽셀" tilesetHeight="픽셀">
//   <Layer>AIO 타일 번호 (맨 윗줄부터 한 줄에 한 행, 쉼표로 나눔, 비어 있으면 -1)</Layer>   (3 장)
//   <Movable>0/1 (맨 윗줄부터 한 줄에 한 행, 1 이면 지나갈 수 있다)</Movable>
//   <Object name="" x="" y="" width="" height="" type="SPRITE|GATE" event="AUTO" action="" scaleX="" scaleY="" param=""/>
// </Map>
public class MapData
{
    /// <summary>
    /// Exactly this many layers are always allocated, even when the file has fewer Layer elements.
    /// </summary>
    public const int LAYER_COUNT = 3;

    // 필드 플래그 (TField.flags 의 비트)
    public static class Flag
    {
        /// <summary>
        /// A bit value to test against a flags integer.
        /// </summary>
        public const int WATER = 1;
    }

    public enum ObjectType
    {
        SPRITE,
        GATE,
    }

    public enum EventRunType
    {
        NONE,
        AUTO,
    }

    public class MapTile
    {
        /// <summary>
        /// -1 means the cell draws no tile.
        /// </summary>
        public int aioTileID = -1;
    }

    public class MapTileLayer
    {
        /// <summary>
        /// Indexed as [y, x], row first.
        /// </summary>
        public MapTile[,] tiles;
    }

    public class MapObject
    {
        public string name;
        public int x;
        public int y;
        public int width;
        public int height;
        public ObjectType sourceType;
        public EventRunType eventRunType;
        public string selectedActionName;
        /// <summary>
        /// Scales default to 1 when the attribute is absent.
        /// </summary>
        public int scaleX = 1;
        public int scaleY = 1;
        public int param;
    }

    public int mWidth;
    public int mHeight;

    public Texture2D mTileSource;
    public int mAIOWidth;
    public int mAIOHeight;
    public int mAIOTileXCount;

    public MapTileLayer[] mTiles = new MapTileLayer[LAYER_COUNT];
    public bool[,] mMovables;
    public List<MapObject> mObjects = new List<MapObject>();

    public MapData(string fileName)
    {
        string text = Utility.LoadResource<string>(fileName);
        if (text == null)
        {
            throw new UnityException(string.Format("Map file {0} not exist", fileName));
        }

        XmlDocument doc = new XmlDocument();
        // With no resolver, external resources such as DTDs are not fetched while loading.
        doc.XmlResolver = null;
        doc.LoadXml(text);
        // Takes the first Map element anywhere in the document.
        XmlNode map = doc.SelectSingleNode("//Map");

        mWidth = Utility.GetAttributeInt(map, "width");
        mHeight = Utility.GetAttributeInt(map, "height");

        mTileSource = Utility.LoadResource<Texture2D>(Utility.GetAttributeText(map, "tileset", string.Empty));
        mAIOWidth = Utility.GetAttributeInt(map, "tilesetWidth");
        mAIOHeight = Utility.GetAttributeInt(map, "tilesetHeight");
        // Tiles per tileset row. For example, with 32-pixel tiles, a 256-pixel-wide tileset gives
        // 8.
        mAIOTileXCount = mAIOWidth / Constants.TILE_SIZE;

        XmlNodeList layers = map.SelectNodes("Layer");
        for (int i = 0; i < LAYER_COUNT; i++)
        {
            mTiles[i] = new MapTileLayer();
            mTiles[i].tiles = new MapTile[mHeight, mWidth];
            // A layer missing from the file becomes all -1 tiles.
            string[] rows = i < layers.Count ? SplitRows(layers[i].InnerText) : new string[0];
            for (int y = 0; y < mHeight; y++)
            {
                string[] cells = y < rows.Length ? rows[y].Split(',') : new string[0];
                for (int x = 0; x < mWidth; x++)
                {
                    MapTile tile = new MapTile();
                    // Blank or missing cells stay -1. A value that is not a number makes int.Parse
                    // throw.
                    if (x < cells.Length && cells[x].Trim().Length > 0)
                    {
                        tile.aioTileID = int.Parse(cells[x].Trim());
                    }
                    mTiles[i].tiles[y, x] = tile;
                }
            }
        }

        mMovables = new bool[mHeight, mWidth];
        XmlNode movable = map.SelectSingleNode("Movable");
        string[] movableRows = movable != null ? SplitRows(movable.InnerText) : new string[0];
        for (int y = 0; y < mHeight; y++)
        {
            // The commas are removed, so "1,0,1" and "101" read the same: one character per
            // column.
            string row = y < movableRows.Length ? movableRows[y].Replace(",", string.Empty) : string.Empty;
            for (int x = 0; x < mWidth; x++)
            {
                // Only '1' is movable. Missing rows or columns count as blocked.
                mMovables[y, x] = x < row.Length && row[x] == '1';
            }
        }

        XmlNodeList objects = map.SelectNodes("Object");
        for (int i = 0; i < objects.Count; i++)
        {
            XmlNode n = objects[i];
            MapObject o = new MapObject();
            o.name = Utility.GetAttributeText(n, "name", string.Empty);
            o.x = Utility.GetAttributeInt(n, "x");
            o.y = Utility.GetAttributeInt(n, "y");
            // Width and height default to one tile.
            o.width = Utility.GetAttributeInt(n, "width", Constants.TILE_SIZE);
            o.height = Utility.GetAttributeInt(n, "height", Constants.TILE_SIZE);
            // Only the exact text "GATE" gives a gate. Anything else, including other casing,
            // gives SPRITE.
            o.sourceType = Utility.GetAttributeText(n, "type", "SPRITE") == "GATE" ? ObjectType.GATE : ObjectType.SPRITE;
            // Only the exact text "AUTO" runs automatically. Anything else gives NONE.
            o.eventRunType = Utility.GetAttributeText(n, "event", string.Empty) == "AUTO" ? EventRunType.AUTO : EventRunType.NONE;
            o.selectedActionName = Utility.GetAttributeText(n, "action", string.Empty);
            o.scaleX = Utility.GetAttributeInt(n, "scaleX", 1);
            o.scaleY = Utility.GetAttributeInt(n, "scaleY", 1);
            o.param = Utility.GetAttributeInt(n, "param");
            mObjects.Add(o);
        }
    }

    private static string[] SplitRows(string text)
    {
        List<string> rows = new List<string>();
        // Trimming each line also removes the '\r' of CRLF files. Blank lines are dropped, so row
        // numbers count only non-empty lines.
        string[] lines = text.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i].Trim();
            if (line.Length > 0)
            {
                rows.Add(line);
            }
        }
        return rows.ToArray();
    }

    // 위치를 int16 픽셀로 보낼 수 있는 맵 (Utility.MakeMovePacket / ParseMovePacket)
    public bool isSmallMap
    {
        // True when both sizes in pixels fit in 32767. With 32-pixel tiles, that allows up to 1023
        // tiles, because 1024 × 32 = 32768.
        get { return mWidth * Constants.TILE_SIZE <= short.MaxValue && mHeight * Constants.TILE_SIZE <= short.MaxValue; }
    }

    public MapObject GetObjectByName(string name)
    {
        // When names are duplicated, the first one in the file wins.
        for (int i = 0; i < mObjects.Count; i++)
        {
            if (mObjects[i].name == name)
            {
                return mObjects[i];
            }
        }
        return null;
    }

    public List<MapObject> GetObjectsStartWith(string prefix)
    {
        List<MapObject> result = new List<MapObject>();
        for (int i = 0; i < mObjects.Count; i++)
        {
            if (mObjects[i].name.StartsWith(prefix))
            {
                result.Add(mObjects[i]);
            }
        }
        return result;
    }

    // 이 게임 좌표를 덮는 오브젝트
    public MapObject GetObjectByPosition(Vector2 position)
    {
        for (int i = 0; i < mObjects.Count; i++)
        {
            MapObject o = mObjects[i];
            // The rectangle is half-open: an object at x = 64 with width 32 covers x from 64 to
            // 95. Where objects overlap, the first one in the file wins.
            if (position.x >= o.x && position.x < o.x + o.width && position.y >= o.y && position.y < o.y + o.height)
            {
                return o;
            }
        }
        return null;
    }

    public Vector2 GetObjectPos(string name)
    {
        MapObject o = GetObjectByName(name);
        // A missing name returns (0, 0), which looks the same as an object placed at the origin.
        return o != null ? new Vector2(o.x, o.y) : Vector2.zero;
    }

    // 시작 위치: 이름이 START 로 시작하는 첫 오브젝트
    public MapObject GetStartPosition()
    {
        List<MapObject> starts = GetObjectsStartWith("START");
        // Returns the first START object in file order, or null when there is none.
        return starts.Count > 0 ? starts[0] : null;
    }
}
