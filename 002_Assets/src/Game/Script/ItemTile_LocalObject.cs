/*
 * Represents one item tile placed on the terrain grid. It holds resource data loaded by ID, a grid
 * position and a renderer taken from the terrain's pool. MakeItemTileRenderer spawns that renderer
 * and DetachRenderer returns it to the pool. MakePush moves the tile one 32-unit cell and can
 * schedule, through a lazily created timer, a later switch to another tile ID. Switch places the
 * new tile at posX/posY as they are when the timer fires.
 */
using UnityEngine;
using System.Collections.Generic;
using sylefen;



public class ItemTile
{
    private const string PREFAB_DEFAULT = "ItemTile";
    private const string PREFAB_ADDITIVE = "ItemTile_Additive";
    private const string PREFAB_LAYER3 = "ItemTile_Layer3";

    public ResourceItemTile data;
    public ItemTileUnit renderer;
    private Timer _timer;
    public int scaleX = -1, scaleY = -1;
    public int posX = -1, posY = -1;



    public ItemTile(int dataID)
    {
        data = ResourceManager.Get().GetItemTileByID( dataID );
    }

    
    /// <summary>
    /// Created on first use and registered with the terrain under this tile as key, so later reads
    /// reuse the same Timer.
    /// </summary>
    private Timer timer
    {
        get
        {
            if (_timer != null)
                return _timer;
            _timer = new Timer();
            Scene_Game.Get().terrain._itemTileTimerDic.Add(this, _timer);
            return _timer;
        }
    }

    public bool isEffectNow
    {
        get
        {
            // A null effect flag on the current shot counts as active.
            return renderer.curShot.effect ?? true;
        }
    }

    public List<Vector2> effectPosList
    {
        get
        {
            return renderer.curShot.effectArea;
        }
    }

    public void DetachRenderer(Terrain2D terrain)
    {
        // Despawns only when the pool still reports the transform as spawned; clearing renderer
        // makes a second call do nothing.
        if (renderer != null && terrain.itemTilePool.IsSpawned(renderer.transform))
        {
            renderer.ResetMpuColider();
            terrain.itemTilePool.Despawn(renderer.transform, true);
            renderer = null;
        }
    }

    public void MakePush(MovableUnit fromUnit, Vector2 pos, Vector2 dir, int speed)
    {
        int? switchedTileID = null;
        int? originTileID = null;
        Terrain2D terrain = Scene_Game.Get().terrain;
        // A tile with an origin becomes pushTile after the push, and its origin tile is put back
        // on the cell it left.
        if (data.originTile > 0)
        {
            switchedTileID = data.pushTile;
            originTileID = data.originTile;
        }
        else
        {
            // Otherwise the cell one step ahead (pos + dir*32) is checked for a tile that fuses
            // with this one, whose newTile becomes the switch target.
            ItemTile nexTile = terrain.GetItemTile(pos + dir * 32f);
            if (nexTile != null && nexTile.data.withTile == data.id)
            {
                switchedTileID = nexTile.data.newTile;
                if (nexTile.data.fusionSound != null)
                    AudioController.Play(nexTile.data.fusionSound);
            }
        }
        
        // The old cell is emptied before the tile is set on the destination cell.
        terrain.SetItemTile(pos, null, false, -1, -1);
        terrain.SetItemTile(pos + dir * 32f, this, true, -1, -1);
        renderer.MakePush(fromUnit, dir, speed);
        // Slowdown lasts 25/speed + 0.1; for speed 50 that is 0.5 + 0.1 = 0.6.
        Scene_Game.Get().player.SetMinusSpeed( data.moveMinusSpeed, 25f/speed + 0.1f);       
        // The switch fires after 25/speed, the same delay as the slowdown without its 0.1 margin.
        if (switchedTileID != null)
            Switch(25f / speed, (int)switchedTileID);   
        if (originTileID != null)
            terrain.PutItemTile(pos, (int)originTileID, true, -1, -1);            
    }


    public void MakeItemTileRenderer()
    {
        try
        {
            // The additive prefab takes precedence when both isAdditiveFX and isLayer3 are set.
            string prefab = PREFAB_DEFAULT;
            if (data.isAdditiveFX)
                prefab = PREFAB_ADDITIVE;
            else if (data.isLayer3)
                prefab = PREFAB_LAYER3;

            GameObject itemTile = Scene_Game.Get().terrain.itemTilePool.Spawn(prefab).gameObject;
            itemTile.SetActive(true);

            renderer = itemTile.GetComponent<ItemTileUnit>();
            renderer.Initialize(this);       
        }
        catch(System.Exception e)
        {
            // On failure the exception is only logged, so renderer may be left null.
            Utility.LogException(e); 
        }
    }

    public void AdjustRendererPos()
    {
        // Grid cells are 32 units wide, so posX 3 maps to x 96.
        renderer.gamePosition = new Vector2(posX * 32, posY * 32);
    }

    private enum TimerJob
    {
        Switch,
    }

    public void Switch(float timeAfter, int switchedTileID)
    {
        // A negative delay schedules nothing.
        if (timeAfter < 0)
            return;

        timer.Regist((int)TimerJob.Switch, false, timeAfter, () =>
        {
            Scene_Game.Get().terrain.PutItemTile(new Vector2(posX * 32, posY * 32), switchedTileID, true, 
                -1, -1   
                );
        });
    }
}
