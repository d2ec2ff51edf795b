/*
 * Draws a view-cone overlay as a 3×3 grid of textured quads and tracks which other units and item
 * tiles overlap it, toggling their transparency. Awake registers the instance as the singleton.
 * OnEnable creates the renderer, filter, collider and mesh, then calls refresh. refresh snaps the
 * object's y to the local player, builds the geometry in FanShapedViewRender (which also shapes
 * the PolygonCollider2D), uploads it through RefreshMesh and assigns the mask texture. The 2D
 * trigger callbacks add and remove entries in two lists that HasUnit, IsInTransparentArea and
 * IsOverlapWithCollider read.
 */
using UnityEngine;
using System.Collections.Generic;

public class FanShaped : MonoBehaviour
{
	//관련 프리팹: GazeFanShapedCamera - FanShaped - FanShapedView

	static FanShaped _singleton;

	
	const string MULTIPLY_SHADER_NAME = "Sprite2D/MultiplyDepth10";

	[SerializeField]	Texture2D maskTexture;

	[SerializeField]	Material	material;

	[SerializeField]	SoundCollider soundCollider;
		
	/// <summary>
	/// refresh adds 0.5 to this to get the middle cell's size ratio; the default 0.15 gives 0.65.
	/// </summary>
	public float mRange = 0.15f;		//시야범위 비율. (카메라 시야로부터 비율)

	Mesh	mMesh;

	MeshRenderer 	mMeshRenderer;

	PolygonCollider2D mCollider;

	/// <summary>
	/// refresh scales the base grid width by this: 2048 × (1 + mWidthRange).
	/// </summary>
	public float mWidthRange;	//넓이 비율. (캐릭터 크기로부터 넓이 비율)

	/// <summary>
	/// _colliders gets every collider that enters while enabled, including the local player's and
	/// item tiles. _units gets only other PlayerUnits.
	/// </summary>
	List<Collider2D> _colliders = new List<Collider2D>();
	List<PlayerUnit> _units = new List<PlayerUnit>();

	public static FanShaped Get()
	{
		return _singleton;
	}

	void Awake()
	{
		_singleton = this;
	}

	public bool HasUnit(PlayerUnit unit)
	{
		if (_units == null || unit == null)
			return false;

		return _units.Contains(unit);
	}

	void OnEnable () 
	{
		// Exits are ignored while disabled, so both lists are rebuilt here to drop any overlaps
		// recorded before the last disable.
		_colliders = new List<Collider2D>();
		_units = new List<PlayerUnit>();

		mMeshRenderer = GetComponent<MeshRenderer>();
		if(mMeshRenderer == null)
		{
			mMeshRenderer = (gameObject.AddComponent<MeshRenderer>() as MeshRenderer);
		}
		
		MeshFilter mf = GetComponent<MeshFilter>();
		if( mf == null )
		{
			mf = gameObject.AddComponent<MeshFilter>();
		}

		mCollider = this.GetComponent<PolygonCollider2D>();
		if (mCollider == null)
		{
			mCollider = this.gameObject.AddComponent<PolygonCollider2D>();
		}

		mf.sharedMesh = mMesh = new Mesh();
		
		// These writes go to the shared material, so they affect every renderer that uses the same
		// material.
		mMeshRenderer.sharedMaterial = material;
		mMeshRenderer.sharedMaterial.mainTexture = maskTexture;
		mMeshRenderer.sharedMaterial.color = Color.white;

		mMeshRenderer.sharedMaterial.shader = Shader.Find(MULTIPLY_SHADER_NAME);
		
		refresh();

	}

	public void OnInactive()
	{
		SetPlayersTransparent(false);
	}

	/// <summary>
	/// Visits every scene unit, skipping anything that is not a PlayerUnit and any unit inside a
	/// hide area. OnInactive uses it to clear transparency.
	/// </summary>
	void SetPlayersTransparent(bool set)
	{
		var units = Scene_Game.Get().units;
		for(int i = 0; i < units.Count; i++)
		{
			var unit = units[i] as PlayerUnit;
			if(unit == null)
				continue;
			else if(unit.IsInHideArea() == false)
			{
				unit.SetTransparent(set);
			}
		}
	}

	public void OnTriggerEnter2D(Collider2D c)
	{
		if(!isActiveAndEnabled)
			return;

		// Added before any type check, so IsOverlapWithCollider can match any collider that
		// entered.
		_colliders.Add(c);

		UnitColliderComponent unitColliderComponent = c.gameObject.GetComponent<UnitColliderComponent>();
		
		if(unitColliderComponent != null) 
		{
			// The local player is never tracked in _units and never made transparent.
			if(unitColliderComponent.GetUnit() as MyPlayerUnit != null)
				return;

			PlayerUnit pu = unitColliderComponent.GetUnit() as PlayerUnit;
			
			if(pu != null)
			{
				_units.Add(pu);
				
				if(pu.IsInHideArea() == false)
				{
					pu.SetTransparent(true);
				}
				else
				{
					// In HORROR2, a hidden human unit only has its label made transparent.
					// TriggerExitHorror2 reverses this on exit.
					Room room = GameManager.Get().room;
					if(room != null && room.mode == RoomMode.HORROR2)
					{
						if(Constants.EnemyTag.IsHuman(pu.unitInfo.enemyTag))
							pu.SetLabelTransparent(true);
					}
				}
			}
		}
		else
		{
			ItemTileColliderComponent itemTileColliderComponent = c.gameObject.GetComponent<ItemTileColliderComponent>();

			// Item tiles are made opaque while inside the area and set back to transparent on
			// exit, the reverse of player units.
			if(itemTileColliderComponent != null && itemTileColliderComponent.GetParent() != null)
			{
				itemTileColliderComponent.GetParent().SetTransparent(false);
			}
		}
	}

	public bool IsInTransparentArea(PlayerUnit unit)
	{
		return unit != null && _units.Contains(unit);
	}

	public bool IsOverlapWithCollider(Collider2D c)
	{
		// True only while enabled, while c is between enter and exit, and when c's unit is not the
		// local player. It reads a UnitColliderComponent from c.
		return isActiveAndEnabled && _colliders.Contains(c) && !c.GetComponent<UnitColliderComponent>().GetUnit().isMe;
	}

	public void OnTriggerExit2D(Collider2D c) 
	{
		if(!isActiveAndEnabled)
			return;

		_colliders.Remove(c);

		UnitColliderComponent unitColliderComponent = c.gameObject.GetComponent<UnitColliderComponent>();
		
		if(unitColliderComponent != null) 
		{
			if(unitColliderComponent.GetUnit() as MyPlayerUnit != null)
				return;

			PlayerUnit pu = unitColliderComponent.GetUnit() as PlayerUnit;
			
			if(pu != null)
			{
				_units.Remove(pu);
				//계속 숨어있을 수 있으니 Reset 하면 안됨.
				Room room = GameManager.Get().room;
				// In HORROR2, exit handling is delegated. Otherwise, a visible unit simply becomes
				// opaque again.
				if(room != null && room.mode == RoomMode.HORROR2)
				{
					TriggerExitHorror2(pu);
				}
				else
				{
					if(pu.IsInHideArea() == false)
					{
						pu.SetTransparent(false);
					}
				}
			}
		}
		else
		{
			ItemTileColliderComponent itemTileColliderComponent = c.gameObject.GetComponent<ItemTileColliderComponent>();
			
			if(itemTileColliderComponent != null && itemTileColliderComponent.GetParent() != null)
			{
				itemTileColliderComponent.GetParent().SetTransparent(true);
			}
		}

	}

	/// <summary>
	/// For a unit not in a hide area: non-human units trigger the sound collider, and a human whose
	/// active shot skill has id 960 gets play = false. Either way the unit then becomes opaque with
	/// that play flag. A hidden human only has its label restored.
	/// </summary>
	private void TriggerExitHorror2(PlayerUnit unit)
	{
		if(unit.IsInHideArea() == false)
		{
			var play = true;
			if(Constants.EnemyTag.IsHuman(unit.unitInfo.enemyTag) == false)
			{
				soundCollider.MakeSound(unit);
			}
			else if(play)
			{
				var shotSkillUnits =Scene_Game.Get().shotSkills;
				if(shotSkillUnits.ContainsKey(unit.id))
				{
					var skill = shotSkillUnits[unit.id].skill;
					if(skill != null && skill.id == 960)
					{
						play = false;
					}
				}
			}

			unit.SetTransparent(false, play);
		}
		else if(Constants.EnemyTag.IsHuman(unit.unitInfo.enemyTag))
		{
			unit.SetLabelTransparent(false);
		}
	}

	/// <summary>
	/// Returns true when the unit lies within ±320 on x and ±256 on y of the local player's local
	/// position, and false when there is no local player.
	/// </summary>
	private bool CanPlayFindZombie(PlayerUnit unit)
	{
		MyPlayerUnit mpu = GameManager.Get().myPlayerUnit;
		if(mpu != null)
		{
			Vector3 dpos = unit.transform.localPosition - mpu.transform.localPosition;
			
			bool inScreen = System.Math.Abs(dpos.x) <= 320f && System.Math.Abs(dpos.y) <= 256f;
			
			return inScreen;
		}
		
		return false;
	}
	
	/// <summary>
	/// Expects the centred grid vertices. Indices 16–19 are the four corners of the centre cell
	/// (cell 4 × 4 vertices). The polygon runs from the origin through corners 16, 19, 18 and 17,
	/// so it covers that cell minus the triangle between the origin and corners 16 and 17.
	/// </summary>
	public void AdjustFanShapedCollider(List<Vector3> verts)
	{

		List<Vector2> sPoint = new List<Vector2>();

		sPoint.Add (new Vector2 (0,0));
		//Left, Top
		sPoint.Add (new Vector2(verts[16].x, verts[16].y));
		//Left Bottom
		sPoint.Add (new Vector2(verts[19].x, verts[19].y));
		//Right Bottom
		sPoint.Add (new Vector2(verts[18].x, verts[18].y));
		//Right, Top
		sPoint.Add (new Vector2(verts[17].x, verts[17].y));

		if (mCollider != null) {
			mCollider.points = sPoint.ToArray();
		}

	}

	public  void RefreshMesh( ref  List<Vector3> verts, ref List<int> indices, ref List<Vector2> uvs, ref List<Color> colors )
	{
		if ( mMesh == null ) {return;}
		// Clearing first prevents the old triangle indices from being checked against a vertex
		// array of a different size.
		mMesh.Clear();
		mMesh.vertices = verts.ToArray();
		mMesh.uv = uvs.ToArray();
		mMesh.colors = colors.ToArray();
		mMesh.SetTriangles (indices.ToArray(), 0);
		mMesh.RecalculateBounds();
	}
	
	public void SetMainTexture()
	{
		if ( maskTexture == null ) 
		{
			// The fallback is loaded only when no texture is assigned in the inspector.
			maskTexture = (Resources.Load("Data/GUI/sight_Escape1", typeof(Texture2D)) as Texture2D);
		}
		// Unlike OnEnable, this goes through .material, which gives this renderer its own material
		// instance.
		mMeshRenderer.material.mainTexture = maskTexture;
	}

	/// <summary>
	/// Appends nine quads in row-major order (rows i over y, columns j over x), with four vertices,
	/// two triangles, four UVs and four white colours each, then centres the grid on the origin.
	/// </summary>
	void FanShapedViewRender( float width, float height, float widthRange, float dist, ref	List<Vector3> verts, ref	List<int> indices, ref	List<Vector2> uvs, ref	List<Color> colors )
	{
		int pivotFactor = 0;
		// From refresh with mWidthRange 0 and dist 0.65: the side columns are 2048 + 2048 × 0.67 =
		// 3420.16 wide and the middle column is 1331.2. The side rows are 2764.8 high and the
		// middle row is 1331.2.
		float[] diffX = new float[] { width + width * ( 1 - widthRange), width * dist, width + width * ( 1 - widthRange) };
		float[] diffY = new float[] { height + height * (1-dist), height * dist, height + height * ( 1 - dist) };
		


		float ty = 0;
		float tx = 0;
		for( int i = 0 ; i < 3 ; ++i )
		{
			tx = 0;
			float dy = diffY[i];
			for( int j = 0 ; j < 3 ; ++j )
			{
				float dx = diffX[j];
				verts.Add( new Vector3( tx, ty ,0f) );
				verts.Add( new Vector3( tx + dx ,  ty, 0f) );
				verts.Add( new Vector3( tx + dx ,  ty + dy, 0f ) );
				verts.Add( new Vector3( tx,  ty + dy, 0f) );

				indices.AddRange( new int[] { pivotFactor*4 + 2, pivotFactor*4 + 1, pivotFactor*4 } );
				indices.AddRange( new int[] { pivotFactor*4 + 3, pivotFactor*4 + 2, pivotFactor*4} );

				float u1 = 0f, u2 = 0f;
				float v1 = 0f, v2 = 0f;
							
				// Only the middle column and row span the full 0–1 range. Outer cells have both
				// UVs at 0 or at 1, so they stretch the texture's edge texels outward.
				if( j == 1 )
				{
					u1 = 0;
					u2 = 1;
				}
				else if( j == 2 )
				{
					u1 = 1;
					u2 = 1;
					
				}

				if( i == 1 )
				{
					v1 = 0;
					v2 = 1;
				}
				else if( i == 2 )
				{
					v1 = 1;
					v2 = 1;
				}
				uvs.Add( new Vector2( u1, v1 ) );
				uvs.Add( new Vector2( u2, v1 ) );
				uvs.Add( new Vector2( u2, v2 ) );
				uvs.Add( new Vector2( u1, v2 ) );
						
				colors.AddRange( new Color[]{Color.white,Color.white,Color.white,Color.white} );

				pivotFactor++;
				tx += dx;
			}
			ty += dy;
		}

		// After the loops, tx and ty hold the grid's total size. In the example above that is
		// 8171.52 × 6860.8, and subtracting half of each puts the centre cell around the origin.
		for( int i = 0 ; i < verts.Count ; ++i )
		{
			Vector3 cur = verts[i];
			cur.x -= tx/2;
			cur.y -= ty/2;
			verts[i] = cur;
		}

		AdjustFanShapedCollider (verts);
	}


	/// <summary>
	/// Local lists are filled, uploaded to the mesh as arrays, then emptied. Runs on every enable
	/// and can be called again after mRange or mWidthRange change.
	/// </summary>
	public void refresh()
	{
		List<Vector3> verts = new List<Vector3>();
		List<Vector2> uvs = new List<Vector2>();
		List<int> indices = new List<int>();
		List<Color> colors = new List<Color>();

		MyPlayerUnit playerUnit = GameManager.Get().myPlayerUnit;

		if(playerUnit != null)
		{
			var posY = playerUnit.GetLocalYPos();

			Vector3 gamObjPos = gameObject.transform.localPosition;
			
			// The y position only follows the local player when refresh runs. Nothing here tracks
			// it between calls.
			if(!gamObjPos.y.Equals(posY))
			{
				gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x,posY,gameObject.transform.localPosition.z);
			}
		}

		// sight_Escape1.png
		float width = 2048f + 2048f * mWidthRange;
		float height = 2048f;

		float distRatio = mRange+0.5f;

		// The side columns use a width ratio of 0.33 while the middle column uses distRatio.
		FanShapedViewRender (width,height,0.33f , distRatio, ref verts , ref indices, ref uvs , ref colors);

		RefreshMesh( ref verts, ref indices, ref uvs, ref colors );
		verts.Clear ();
		uvs.Clear ();
		indices.Clear ();
		colors.Clear ();

		SetMainTexture();
	}

	/// <summary>
	/// Replaces the whole local rotation with a turn of rotation degrees about the z axis.
	/// </summary>
	public void Rotate(float rotation)
	{
		transform.localRotation = Quaternion.AngleAxis(rotation, Vector3.forward);
	}
}
