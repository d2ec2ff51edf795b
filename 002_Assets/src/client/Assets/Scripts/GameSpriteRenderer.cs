/*
 * Draws a sprite as a four-vertex mesh through a MeshRenderer, with a shape that SetXFlip can
 * switch to a slanted quad. Setting sprite or color only marks the mesh dirty. Update then
 * rebuilds vertices, UVs, colours and bounds, and scales the object to the sprite's size.
 */
using UnityEngine;

public class GameSpriteRenderer: MonoBehaviour
{
	//-----------------------------------------------
	public Vector3[] vertices = new Vector3[] {
		new Vector3(-0.5f, -0.5f, 0),
		new Vector3(0.5f, -0.5f, 0),
		new Vector3(0.5f, 0.5f, 0),
		new Vector3(-0.5f, 0.5f, 0)
	};
	//---------------------------------------------
	public Vector3[] defaultShadowVertices = new Vector3[] {
		new Vector3(-0.5f, -0.5f, 0),
		new Vector3(0.5f, -0.5f, 0),
		new Vector3(1.2f, 0.2f, 0),
		new Vector3(0.2f, 0.2f, 0)
	};
	/// <summary>
	/// Mirrors defaultShadowVertices across x, so the slant points left instead of right.
	/// </summary>
	public Vector3[] xFlipShadowVertices = new Vector3[] {
		new Vector3(-0.5f, -0.5f, 0),
		new Vector3(0.5f, -0.5f, 0),
		new Vector3(-0.2f, 0.2f, 0),
		new Vector3(-1.2f, 0.2f, 0)
	};
	//----------------------------------------------
	private Sprite _sprite;

	private Mesh _mesh;
	
	private MeshRenderer _meshRenderer;
	
	private Color _color = Color.white;
	
	private bool _changed;
	
	public Sprite sprite
	{
		get
		{
			return _sprite;
		}
		set
		{
			if (_sprite == value) return;
			
			_sprite = value;
			
			// A null sprite hides the renderer, and Update then skips the rebuild.
			_meshRenderer.material.mainTexture = _sprite != null ? _sprite.texture : null;
			_meshRenderer.enabled = _sprite != null;
			
			MarkAsChanged();
		}
	}
	
	public Color color
	{
		get
		{
			return _color;
		}
		
		set
		{
			if (_color == value) return;
			
			_color = value;
			MarkAsChanged();
		}
	}

	private void MarkAsChanged()
	{
		_changed = true;
	}
	
	public void Awake()
	{
		_mesh = new Mesh();
		_mesh.MarkDynamic();
		
		_meshRenderer = GetComponent<MeshRenderer>();
		if (_meshRenderer == null)
		{
			_meshRenderer = gameObject.AddComponent<MeshRenderer>();
		}
		// Awake must run before sprite is set, because the setter uses _meshRenderer.
		_meshRenderer.material = DataManager.get().material2D;
		
		MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
		if (meshFilter == null)
		{
			meshFilter = gameObject.AddComponent<MeshFilter>();
		}
		meshFilter.sharedMesh = _mesh;
	}
	
	/// <summary>
	/// UVs are the sprite's rect divided by the texture size: x from 64 to 128 on a 256-wide
	/// texture gives u from 0.25 to 0.5. This requires a non-null sprite.
	/// </summary>
	private Vector2[] GenerateUV()
	{
		float texWidth = _sprite.texture.width;
		float texHeight = _sprite.texture.height;
		
		#region xFlip
		float x0 = _sprite.rect.left / texWidth;
		float x1 = _sprite.rect.right / texWidth;
		#endregion
		
		#region yFlip
		float y0 = _sprite.rect.bottom / texHeight;
		float y1 = _sprite.rect.top / texHeight;
		#endregion
		
		return new Vector2[] { new Vector2(x0, y1), new Vector2(x1, y1), new Vector2(x1, y0), new Vector2(x0, y0) };
	}

    public void Update()
    {
		if (_changed)
		{
	 		_changed = false;
			if (_sprite == null) return;
			
			// Clearing first avoids assigning a vertex array whose length does not match the
			// existing triangle indices.
			if (_mesh.vertexCount != vertices.Length)
			{
				_mesh.Clear();
			}
			_mesh.vertices = vertices;
			_mesh.uv = GenerateUV();
			// Two triangles, 2-1-0 and 3-2-0, cover the quad.
			_mesh.SetTriangles(new int[] { 2, 1, 0, 3, 2, 0 }, 0);

			_mesh.colors = new Color[] { _color, _color, _color, _color };
			_mesh.RecalculateBounds();
			
			// The quad spans one unit, so scaling by the sprite's bounds gives it the sprite's
			// world size.
			transform.localScale = new Vector2(_sprite.bounds.size.x, _sprite.bounds.size.y);
		}
    }
	
	public void SetXFlip(bool flip)
	{
		if (flip)
		{
			vertices = xFlipShadowVertices;
		}
		else
		{
			vertices = defaultShadowVertices;
		}
		MarkAsChanged();
		// Rebuilds immediately instead of waiting for the next frame.
		Update();
	}
}
