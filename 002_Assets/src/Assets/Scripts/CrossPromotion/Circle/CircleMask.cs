/*
 * Builds and drives a mask mesh around the player's view. Setting type or range only marks the
 * mask as changed, and Update then rebuilds the mesh through refresh at most once per frame. For
 * the limited and fan-shaped views, Update also turns the view toward the player's facing through
 * updateRotateView. The normal, catch and UFO views use a three-by-three grid whose middle cell
 * widens with range, the limited view uses one large quad, and the fan-shaped view reuses the grid
 * from normalViewRender.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CircleMask : MonoBehaviour
{
    public enum Type
    {
        NORMAL,
        LIMTED_VIEW,
        FAN_SHAPED_VIEW,
        CATCH_VIEW,
        UFO_VIEW
    }

    /// <summary>
    /// These are the default grid base width, base height and middle-height scale for the normal
    /// view; refresh overrides some of them for the catch and UFO views.
    /// </summary>
    private static float width = 560;
    private static float height = 338f;
    private static float heightDiff = 343f;

    public Type type
    {
        get
        {
            return mType;
        }
        set
        {
            // The rotation is applied at once here, snapping to the new facing, while the mesh
            // rebuild waits for the next Update.
            if(mType != value)
            {
                mType = value;
                changed = true;

                if(mType == Type.LIMTED_VIEW || mType == Type.FAN_SHAPED_VIEW)
                {
                    updateRotateView(mType, true);
                }
                else
                {
                    transform.localRotation = Quaternion.identity;
                }
            }
        }
    }

    public float range
    {
        get
        {
            return mRange;
        }
        set
        {
            // Changes under 0.001 are ignored so the mesh is not rebuilt for negligible
            // differences, and the new value is also pushed to the fan so both stay in step.
            if(Mathf.Abs(mRange - value) < 0.001f)
                return;

            mRange = value;
            fanShaped.mRange = mRange;

            changed = true;
        }
    }

    public float mWidth
    {
        get
        {
            return fanShaped.mWidthRange;
        }
        set
        {
            if (Mathf.Abs(mRange - value) < 0.001f)
                return;

            fanShaped.mWidthRange = value;

            changed = true;
        }
    }
    private float mRange = 0.15f;

    private const string MULTIPLY_SHADER_NAME = "Sprite2D/MultiplyDepth10";
    [SerializeField]
    public Texture2D maskTexture;
    [SerializeField]
    public Texture2D maskPartTexture;
    [SerializeField]
    public Texture2D maskPartMainTexture;
    [SerializeField]
    public Material material;
    [SerializeField]
    public Material quadMaterial;
    private Mesh mMesh;
	private MeshRenderer mMeshRenderer;
    public GameObject quad;
    public FanShaped fanShaped;
    public SoundCollider soundCollider;

    private Type mType;

    private bool  changed  = false;

    public AnimationClip flickerAnimation;
    public bool showQuad
    {
        set
        {
            if (quad != null)
            {
                quad.SetActive(value);
            }
        }
    }
    public bool showFanShaped
    {
        set
        {
            if(fanShaped != null)
            {
                bool wasActive = Utility.IsActive(fanShaped);

                Utility.SetActive(fanShaped, value);

                // OnInactive is sent only on an active-to-inactive transition, not when an already
                // hidden fan is hidden again.
                if(wasActive == true && value == false)
                {
                    fanShaped.OnInactive();
                }
            }
        }
    }
    public bool showSoundCollider
    {
        set
        {
            if(soundCollider != null)
            {
                Utility.SetActive(soundCollider, value);
            }
        }
    }

    private bool transitionDoing = false;
    private Type transitionType = Type.LIMTED_VIEW;
    private float transitionTime = -1f;
    public void Awake()
    {
    }

    void OnEnable()
    {
		// Any missing renderer or filter component is added, so the object works with only this
		// script attached, and a new mesh is created on every enable.
		mMeshRenderer = GetComponent<MeshRenderer>();
		if(mMeshRenderer == null)
        {
			mMeshRenderer = gameObject.AddComponent<MeshRenderer>();
		}
		
        var filter = GetComponent<MeshFilter>();
        if (filter == null)
        {
			filter = gameObject.AddComponent<MeshFilter>();
		}
        quad.GetComponent<Renderer>().sharedMaterial = quadMaterial;
        // This writes the shared material asset, so every renderer using quadMaterial gets the
        // same semi-transparent black.
        quadMaterial.color = new Color( 0f, 0f, 0f, 0.353f);
        filter.sharedMesh = mMesh = new Mesh();
        mMeshRenderer.sharedMaterial = material;
        mMeshRenderer.sharedMaterial.mainTexture = maskTexture;
        mMeshRenderer.sharedMaterial.color = Color.white;
        mMeshRenderer.sharedMaterial.shader = Shader.Find(MULTIPLY_SHADER_NAME);
        
        refresh();
	}
    protected virtual void refresh()
    {
        // At zero range the renderer is hidden but the mesh is still rebuilt; only a negative
        // range skips the rebuild.
        GetComponent<Renderer>().enabled = (mRange > 0f);
        if (mRange < 0f)
            return;

		if (mMesh == null )
			return;
		
		List<Vector3> verts = new List<Vector3>();
		List<Vector2> uvs = new List<Vector2>();
		List<int> indices = new List<int>();
        List<Color> colors = new List<Color>();
		int facets = 0;
		
		if(type == Type.NORMAL || type == Type.CATCH_VIEW || type == Type.UFO_VIEW)
		{
	        float dist = mRange + 0.5f;
			float hd = heightDiff;
			float w = width;
			float h = height;

			if (type == Type.CATCH_VIEW)
			{
				w = 800;
				hd = 370f;
			}
			else if (type == Type.UFO_VIEW)
			{
				hd = width;
				h = width;
			}

			// Each axis has two outer cells of w + w*(1 - dist) and a middle cell of w*dist. With
			// the default range 0.15, dist is 0.65, so with width 560 the columns are 756, 364 and
			// 756, about 1876 in all; a larger range widens the middle cell and shrinks the outer
			// ones.
			float[] pX = new float[] { w + w * (1.0f - dist), w * dist, w + w * (1.0f - dist) };
			// Rows follow the same pattern, except that the outer rows use h as their base while
			// both the outer and middle parts scale by hd.
			float[] pY = new float[] { h + hd * (1.0f - dist), hd * dist, h + hd * (1.0f - dist) };
			float posY = 0;
			float posX = 0;
			for (int i = 0; i < 3; i++)
			{
				posX = 0;
				float y = pY[i];
				for (int j = 0; j < 3; j++)
				{
					float x = pX[j];

					verts.Add(new Vector3(posX, posY, 0f));
					verts.Add(new Vector3(posX + x, posY, 0f));
					verts.Add(new Vector3(posX + x, posY + y, 0f));
					verts.Add(new Vector3(posX, posY + y, 0f));

					// Each cell gets two triangles, wound 2-1-0 and 3-2-0 over its four vertices,
					// which are numbered from facets*4.
					indices.AddRange(new int[] { facets * 4 + 2, facets * 4 + 1, facets * 4 + 0, facets * 4 + 3, facets * 4 + 2, facets * 4 + 0 });

					float u1 = 0f;
					float u2 = 0f;
					float v1 = 0f;
					float v2 = 0f;
					// The UVs split the texture like a nine-slice: the middle cell samples 0.15 to
					// 0.85 across and the right column 0.85 to 1, while the left column keeps u at
					// 0 and the first row keeps v at 0, so those cells stretch the edge texels.
					if (j == 1)
					{
						u1 = 0.15f;
						u2 = 0.85f;
					}
					else if (j == 2)
					{
						u1 = 0.85f;
						u2 = 1.0f;
					}
					if (i == 1)
					{
						v1 = 0.1f;
						v2 = 1.0f - v1;
					}
					else if (i == 2)
					{
						v1 = 0.9f;
						v2 = 1.0f;
					}

					uvs.Add(new Vector2(u1, v1));
					uvs.Add(new Vector2(u2, v1));
					uvs.Add(new Vector2(u2, v2));
					uvs.Add(new Vector2(u1, v2));
					colors.AddRange(new Color[] { Color.white, Color.white, Color.white, Color.white });
					++facets;

					posX += x;
				}
				posY += y;
			}

			// After the loops, posX and posY hold the full grid width and height, so subtracting
			// half of each centres the mask on this transform.
			for (int i = 0; i < verts.Count; ++i)
			{
				Vector3 v = verts[i];
				v.x -= posX / 2;
				v.y -= posY / 2;
				verts[i] = v;
			}

			if (type == Type.UFO_VIEW)
			{
				if (maskPartTexture == null)
				{
					// The part texture is loaded from Resources the first time it is needed and
					// kept in the field for later rebuilds.
					maskPartTexture = Resources.Load("Data/GUI/sight_part", typeof(Texture2D)) as Texture2D;
				}
				// Renderer.material gives this renderer its own material instance, so these
				// texture swaps leave the shared material assigned in OnEnable untouched.
				mMeshRenderer.material.mainTexture = maskPartTexture;
			}
			else
			{
				mMeshRenderer.material.mainTexture = maskTexture;
			}
        }
		else if (type == Type.LIMTED_VIEW)
		{
			// This branch builds a single 2048-square quad centred on the transform that samples
			// the whole texture; updateRotateView turns it.
			var w = 2048f;
			var h = 2048f;

			verts.Add(new Vector3(0, 0, 0f));
			verts.Add(new Vector3(w, 0, 0f));
			verts.Add(new Vector3(w, h, 0f));
			verts.Add(new Vector3(0, h, 0f));

			indices.AddRange(new int[] { facets * 4 + 2, facets * 4 + 1, facets * 4 + 0, facets * 4 + 3, facets * 4 + 2, facets * 4 + 0 });

			float u1 = 0f;
			float u2 = 1f;
			float v1 = 0f;
			float v2 = 1f;

			uvs.Add(new Vector2(u1, v1));
			uvs.Add(new Vector2(u2, v1));
			uvs.Add(new Vector2(u2, v2));
			uvs.Add(new Vector2(u1, v2));
			colors.AddRange(new Color[] { Color.white, Color.white, Color.white, Color.white });

			for (int i = 0; i < verts.Count; ++i)
			{
				Vector3 v = verts[i];
				v.x -= w / 2;
				v.y -= h / 2;
				verts[i] = v;
			}

			if (maskPartTexture == null)
			{
				maskPartTexture = Resources.Load("Data/GUI/sight_part", typeof(Texture2D)) as Texture2D;
			}

			mMeshRenderer.material.mainTexture = maskPartTexture;
		}
		else if(type == Type.FAN_SHAPED_VIEW)
		{
			float dist = mRange + 0.5f;

			normalViewRender(700f, 700f, dist, ref verts, ref indices, ref uvs, ref colors);

			if (maskPartMainTexture == null)
			{
				maskPartMainTexture = Resources.Load("Data/GUI/sight_Escape2", typeof(Texture2D)) as Texture2D;
			}

			mMeshRenderer.material.mainTexture = maskPartMainTexture;
         
			if(Utility.IsActive(fanShaped))
			{
				fanShaped.refresh();
			}
        }

        mMesh.Clear();
        mMesh.vertices = verts.ToArray();
        mMesh.uv = uvs.ToArray();
        mMesh.colors = colors.ToArray();
        mMesh.SetTriangles(indices.ToArray(), 0);
        mMesh.RecalculateBounds();
		
	}
   

    /// <summary>
    /// Appends the same three-by-three grid as the normal branch of refresh, using height for both
    /// the outer base and the row scale. Facet numbering starts at 0 and the centring pass moves
    /// every vertex in the list, so the lists must be empty on entry.
    /// </summary>
    protected void normalViewRender(float width, float height, float dist, ref List<Vector3> verts, ref List<int> indices, ref List<Vector2> uvs, ref List<Color> colors)
    {
        int facets = 0;
        float[] pX = { width + width * (1.0f - dist), width * dist, width + width * (1.0f - dist) };
        float[] pY = { height + height * (1.0f - dist), height * dist, height + height * (1.0f - dist) };
        float posY = 0;
        float posX = 0;
        for (int i = 0; i < 3; i++)
        {
            posX = 0;
            float y = pY[i];
            for (int j = 0; j < 3; j++)
            {
                float x = pX[j];

                verts.Add(new Vector3(posX, posY, 0f));
                verts.Add(new Vector3(posX + x, posY, 0f));
                verts.Add(new Vector3(posX + x, posY + y, 0f));
                verts.Add(new Vector3(posX, posY + y, 0f));

                indices.AddRange(new int[] { facets * 4 + 2, facets * 4 + 1, facets * 4 + 0, facets * 4 + 3, facets * 4 + 2, facets * 4 + 0 });

                float u1 = 0f;
                float u2 = 0f;
                float v1 = 0f;
                float v2 = 0f;
                if (j == 1)
                {
                    u1 = 0.15f;
                    u2 = 0.85f;
                }
                else if (j == 2)
                {
                    u1 = 0.85f;
                    u2 = 1.0f;
                }
                if (i == 1)
                {
                    v1 = 0.1f;
                    v2 = 1.0f - v1;
                }
                else if (i == 2)
                {
                    v1 = 0.9f;
                    v2 = 1.0f;
                }

                uvs.Add(new Vector2(u1, v1));
                uvs.Add(new Vector2(u2, v1));
                uvs.Add(new Vector2(u2, v2));
                uvs.Add(new Vector2(u1, v2));
                colors.AddRange(new Color[] { Color.white, Color.white, Color.white, Color.white });
                ++facets;

                posX += x;
            }
            posY += y;
        }

        for (int i = 0; i < verts.Count; ++i)
        {
            Vector3 v = verts[i];
            v.x -= posX / 2;
            v.y -= posY / 2;
            verts[i] = v;
        }
    }


    /// <summary>
    /// Plays the named state on the quad's Animator, so the quad must carry one.
    /// </summary>
    public void flicker()
    {
        Animator anim = quad.GetComponent<Animator>();
        anim.Play("Flicker");
    }

    public void flicker2()
    {
        Animator anim = quad.GetComponent<Animator>();
        anim.Play("Flicker_2");
    }
    public void flicker3()
    {
        Animator anim = quad.GetComponent<Animator>();
        anim.Play("Flicker_3");
    }

    public void Update()
    {
        if(type == Type.LIMTED_VIEW || type == Type.FAN_SHAPED_VIEW)
        {
            updateRotateView(type, false);
        }
        else
        {
            transform.localRotation = Quaternion.identity;
        }

        if(changed)
        {
            changed = false;
            refresh();
        }
    }

    private float rotation;
    /// <summary>
    /// Turns the view toward the player's game direction: right maps to 90°, left to 270°, down to
    /// 180°, and otherwise to 0 or 360, whichever is nearer the current angle. It requires the game
    /// scene and its player.
    /// </summary>
    private void updateRotateView(Type type, bool applyNow = false)
    {
        Scene_Game game = Scene_Game.Get();
        MyPlayerUnit my = game.player;

        Vector2 dir = my.gameDirection;
        float rot = rotation;
        if (dir.x > 0.5f)
        {
            // Before turning right from a left-side angle, the rotation is folded to 360 -
            // rotation; for example 360 becomes 0, so the lerp turns 90° instead of sweeping back
            // through 180°.
            if (rotation >= 270)
            {
                rotation = 360 - rotation;
            }
            rot = 90f;
        }
        else if (dir.x < -0.5f)
        {
            // Likewise, an angle of 0 or below becomes 360 before turning left, so the view moves
            // from 360 down to 270 rather than from 0 up through 90 and 180.
            if (rotation <= 0)
            {
                rotation = 360;
            }
            rot = 270f;
        }
        else if (dir.y < -0.5f)
        {
            rot = 180f;
        }
        else
        {
            if(rotation > 180)
            {
                rot = 360f;
            }
            else
            {
                rot = 0f;
            }

        }
        if(applyNow)
        {
            rotation = rot;
        }

        if (type == Type.LIMTED_VIEW)
        {
            // Each frame covers a fraction deltaTime*10 of the remaining angle, easing out onto
            // rot; when applyNow is set, rotation already equals rot.
            rotation = Mathf.Lerp(rotation, rot, Time.deltaTime * 10f);
            transform.localRotation = Quaternion.AngleAxis(rotation, Vector3.forward);
        }
        else if (type == Type.FAN_SHAPED_VIEW)
        {
            // The fan view snaps to the angle and hands it to fanShaped, leaving this transform's
            // rotation as it is.
            rotation = rot;
            fanShaped.Rotate(rotation);
        }
    }

}
