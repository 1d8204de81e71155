using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class PlaneMesh : MonoBehaviour
{
    public Vector2 uvStart = new Vector2(0.0f,0.0f);
    public Vector2 uvRange = new Vector2(1.0f,1.0f);
	public TextAnchor anchor = TextAnchor.MiddleCenter; 
	public Color tint = Color.white;
	
	public float cornerSize = 0.0f;
	
	public bool PixelPerfect = false;
	public bool TextureSize = false;
	public float Width = 1.0f;
	public float Height = 1.0f;
	
	public Vector2 repeat = new Vector2(1.0f,1.0f);
	
	[HideInInspector]
    public float actualWidth = 1.0f;
	[HideInInspector]
    public float actualHeight = 1.0f;
	public Camera guiCamera = null;
	public bool createOnStart = false;
	public Texture planeTexture = null;
	public Material planeMaterial = null;
	[HideInInspector]
	public Mesh planeMesh = null;
	
    protected Vector2 currentSize = new Vector2(1.0f,1.0f);
    protected Vector3 cameraSize = new Vector3(0.0f,0.0f,0.0f);

    private Mesh m_Mesh = null;
    private Material m_InstantiatedMaterial = null;

    protected Vector3[] verts = null;
    protected Vector3[] normals = null;
    protected Vector2[] uvs = null;
    protected int[] indices = null;
	
    protected Vector3[] sliceVerts = null;
    protected Vector2[] sliceUvs = null;
	
    private float fScaleFactor = 1.0f;
	
    private float desired_width = 1.0f;
    private float desired_height = 1.0f;

    private bool is3x3 = false;

    private MeshFilter m_filter = null;

    public float RefScreenWidth
    {
        get
        {
            return Globals.RefScreenWidth;
        }
    }
    public float RefScreenHeight
    {
        get
        {
            return Globals.RefScreenHeight;
        }
    }
	
	void Awake()
	{
		if( guiCamera == null )
		{
			guiCamera = Camera.mainCamera;
		}
	}
	void Start()
	{
		m_Mesh = planeMesh;
		if( createOnStart )
		{
			addMesh();
		}
	}

    void OnDestroy()
    {
        if (m_InstantiatedMaterial != null)
        {
#if UNITY_EDITOR
            DestroyImmediate(m_InstantiatedMaterial);
#else
            Destroy(m_InstantiatedMaterial);
#endif
            m_InstantiatedMaterial = null;
        }

        if (m_Mesh != null && m_Mesh != planeMesh)
        {
#if UNITY_EDITOR
            DestroyImmediate(m_Mesh);
#else
            Destroy(m_Mesh);
#endif
            m_Mesh = null;
        }
    }
	public virtual void addMesh()
	{
		float desiredWidth = Width;
		float desiredHeight = Height;
		
		Texture theTexture = null;
		if( planeTexture != null && planeMaterial != null )
		{
            if (m_InstantiatedMaterial != null)
            {
#if UNITY_EDITOR
                DestroyImmediate(m_InstantiatedMaterial);
#else
                Destroy(m_InstantiatedMaterial);
#endif
            }
			Material instance = Instantiate(planeMaterial) as Material;
            m_InstantiatedMaterial = instance;
			renderer.sharedMaterial = instance;
			renderer.sharedMaterial.mainTexture = planeTexture;
            theTexture = planeTexture;
		}
        else
        {
            theTexture = renderer != null && renderer.sharedMaterial != null ? renderer.sharedMaterial.mainTexture : null;
        }
		
		desired_width = Width;
		desired_height = Height;
		
		if( guiCamera != null )
		{
			if( PixelPerfect || (TextureSize && theTexture != null) )
			{
				if( TextureSize && theTexture != null )
				{
					desiredWidth = theTexture.width * uvRange.x;
					desiredHeight = theTexture.height * uvRange.y;						
					desired_width = desiredWidth;
					desired_height = desiredHeight;
				}
				desiredWidth *= repeat.x;
				desiredHeight*= repeat.y;
				
				if( guiCamera.isOrthoGraphic )
				{
					fScaleFactor = guiCamera.orthographicSize*2.0f;
				}
				else
				{
					Vector3 fwd = transform.position - guiCamera.transform.position;
					float dot = Mathf.Abs(Vector3.Dot(fwd,(guiCamera.transform.forward)));
					fScaleFactor = Mathf.Tan(0.017453292f * guiCamera.fov * 0.5f) * dot * 2.0f;
				}
				desiredWidth = screenToWorld(desiredWidth);
				desiredHeight = screenToWorld(desiredHeight);
				actualWidth = desiredWidth;
				actualHeight = desiredHeight;
				
		        cameraSize.x = Screen.width;
		        cameraSize.y = Screen.height;
		        cameraSize.z = guiCamera.fov;
			}
		}
		
		updateMesh();
	}
	
	float screenToWorld(float pixels)
	{
		return fScaleFactor * (pixels/RefScreenHeight);
	}
	float worldToScreen(float size)
	{
		return size / fScaleFactor * RefScreenHeight;
	}

    public void setActualWidth(float width)
    {
        actualWidth = width;
        desired_width = worldToScreen(width);
        updateMesh();
    }
    public void setActualHeight(float height)
    {
        actualHeight = height;
        desired_height = worldToScreen(height);
        updateMesh();
    }
	void updateMesh()
	{
		MeshFilter filter = (MeshFilter)gameObject.GetComponent(typeof(MeshFilter));
		if( m_Mesh != null && m_Mesh != planeMesh )
		{
#if UNITY_EDITOR
			DestroyImmediate(m_Mesh);
#else
			Destroy(m_Mesh);
#endif
		}
		if( cornerSize > 0.0f )
		{
			m_Mesh = Make3x3(actualWidth,actualHeight);
		}
		else
		{
			m_Mesh = Make1x1(actualWidth,actualHeight);
		}
		filter.mesh = m_Mesh;
	}
	
	private Mesh Make1x1(float x, float y)
	{
		float halfX = x * 0.5f;
		float halfY = y * 0.5f;
		
		verts = new Vector3[4];
		normals = new Vector3[4];
		uvs = new Vector2[4];
		indices = new int[6];
		
		sliceVerts = new Vector3[4];
		sliceUvs = new Vector2[4];
		
		verts[0] = new Vector3(0.0f,y,0.0f);
		verts[1] = new Vector3(0.0f,0.0f,0.0f);
		verts[2] = new Vector3(x,0.0f,0.0f);
		verts[3] = new Vector3(x,y,0.0f);
		
		for( int i = 0; i < 4; ++i )
		{
			if( anchor == TextAnchor.UpperCenter || anchor == TextAnchor.MiddleCenter || anchor == TextAnchor.LowerCenter ) { verts[i].x -= halfX; }
			if( anchor == TextAnchor.LowerRight || anchor == TextAnchor.MiddleRight || anchor == TextAnchor.UpperRight ) { verts[i].x -= x; }
			if( anchor == TextAnchor.UpperLeft || anchor == TextAnchor.UpperCenter || anchor == TextAnchor.UpperRight ) { verts[i].y -= y; }
			if( anchor == TextAnchor.MiddleLeft || anchor == TextAnchor.MiddleCenter || anchor == TextAnchor.MiddleRight ) { verts[i].y -= halfY; }
		}

		normals[0] = new Vector3(0.0f,0.0f,-1.0f);
		normals[1] = new Vector3(0.0f,0.0f,-1.0f);
		normals[2] = new Vector3(0.0f,0.0f,-1.0f);
		normals[3] = new Vector3(0.0f,0.0f,-1.0f);
		
		uvs[0] = new Vector2(uvStart.x,uvStart.y+uvRange.y);
		uvs[1] = new Vector2(uvStart.x,uvStart.y);
		uvs[2] = new Vector2(uvStart.x+uvRange.x,uvStart.y);
		uvs[3] = new Vector2(uvStart.x+uvRange.x,uvStart.y+uvRange.y);
		
		indices[0] = 0;
        indices[1] = 2;
        indices[2] = 1;
        indices[3] = 0;
        indices[4] = 3;
        indices[5] = 2;
		
        Mesh m = null;
		m = new Mesh();
		m.vertices = verts;
		m.normals = normals;
		m.uv = uvs;
		m.triangles = indices;
		m.RecalculateBounds();
		if( collider != null )
		{
			collider.bounds.Encapsulate(m.bounds);
		}
		currentSize.x = Width;
		currentSize.y = Height;
		is3x3 = false;
		return m;
	}
	private Mesh Make3x3(float x, float y)
	{
        Texture theTexture = renderer != null && renderer.sharedMaterial != null ? renderer.sharedMaterial.mainTexture : null;
		verts = new Vector3[16];
		normals = new Vector3[16];
		uvs = new Vector2[16];
		indices = new int[54];
		
		sliceVerts = new Vector3[16];
		sliceUvs = new Vector2[16];
		
		
		float sliceU0 = cornerSize / desired_width;
		float sliceU1 = 1.0f - sliceU0;
		float sliceV0 = cornerSize / desired_height;
		float sliceV1 = 1.0f - sliceV0;
		
		float v0 = x*sliceU0;
		float v1 = x*sliceU1;
		float v2 = y*sliceV0;
		float v3 = y*sliceV1;
		
		if( theTexture != null )
		{
			sliceU0 = cornerSize / theTexture.width;
			sliceU1 = 1.0f-sliceU0;
			sliceV0 = cornerSize / theTexture.height;
			sliceV1 = 1.0f-sliceV0;
			
			v0 = (cornerSize*x)/desired_width;
			v1 = (x-v0);
			v2 = (cornerSize*y)/desired_height;
			v3 = (y-v2);
		}
		
		float[] sx = {0.0f,v0,v1,x};
		float[] sy = {0.0f,v2,v3,y};
		float[] su = {0.0f,sliceU0,sliceU1,1.0f};
		float[] sv = {0.0f,sliceV0,sliceV1,1.0f};
		
		int counter = 0;
		float halfX = x * 0.5f;
		float halfY = y * 0.5f;
		
		for( int j = 0; j < 4; ++j )
		{
			for( int i = 0; i < 4; ++i )
			{
				uvs[counter] = new Vector2(su[i],sv[j]);
				verts[counter] = new Vector3(sx[i],sy[j]);
				sliceVerts[counter] = new Vector3(sx[i],sy[j]);
				sliceUvs[counter] = new Vector2(su[i],sv[j]);
				if( anchor == TextAnchor.UpperCenter || anchor == TextAnchor.MiddleCenter || anchor == TextAnchor.LowerCenter ) { verts[counter].x -= halfX; }
				if( anchor == TextAnchor.LowerRight || anchor == TextAnchor.MiddleRight || anchor == TextAnchor.UpperRight ) { verts[counter].x -= x; }
				if( anchor == TextAnchor.UpperLeft || anchor == TextAnchor.UpperCenter || anchor == TextAnchor.UpperRight ) { verts[counter].y -= y; }
				if( anchor == TextAnchor.MiddleLeft || anchor == TextAnchor.MiddleCenter || anchor == TextAnchor.MiddleRight ) { verts[counter].y -= halfY; }
				
				counter += 1;
			}
		}
		
		counter = 0;
		for( int j = 0; j < 3; ++j )
		{
			for( int i = 0; i < 3; ++i )
			{
				int idx = (i + j*4);
				int idx4 = idx+1;
				int idx5 = idx+4;
				int idx6 = idx+5;
				
				indices[counter] = idx;
				indices[counter+1] = idx5;
				indices[counter+2] = idx4;
				indices[counter+3] = idx4;
				indices[counter+4] = idx5;
				indices[counter+5] = idx6;
				
				counter = counter + 6;
			}
		}
		
		Mesh m = null;
		m = new Mesh();
		m.vertices = verts;
		m.uv = uvs;
		m.triangles = indices;
		m.RecalculateBounds();
        m.Optimize();
		if( collider != null )
		{
			collider.bounds.Encapsulate(m.bounds);
		}
		currentSize.x = Width;
		currentSize.y = Height;
		is3x3 = true;
		
		return m;
	}
	
	public void setMaterial(Material m)
	{
		if( m != null )
		{		
			renderer.sharedMaterial = m;
		}
	}
	public void setWidth(float fRatio)
	{
	}
	public void setHeight(float desiredHeight)
	{
		Height = desiredHeight;
		desired_height = Height;
		actualHeight = screenToWorld(Height);
		updateMesh();
	}
	public void horizontalSlice(float fRatio)
	{
		fRatio = Mathf.Clamp(fRatio,0.0f,1.0f);
		
		if( is3x3 == true )
		{
			float cutoffX = actualWidth*fRatio+verts[0].x;
			for( int i = 0; i < 16; ++i )
			{
				sliceVerts[i].x = verts[i].x;
				sliceVerts[i].y = verts[i].y;
				sliceVerts[i].z = verts[i].z;
				sliceUvs[i].x = uvs[i].x;
				sliceUvs[i].y = uvs[i].y;
			}
			
			if( cutoffX >= verts[0].x && cutoffX < verts[1].x )
			{
				for( int i = 0; i < 16; ++i )
				{
					if( i % 4 >= 1 ) { sliceVerts[i].x = cutoffX; }
				}
							
				fRatio = (cutoffX - verts[0].x) / (verts[1].x - verts[0].x);
				float newU = (uvs[1].x - uvs[0].x) * fRatio + uvs[0].x;
				for( int i = 0; i < 16; ++i )
				{
					if( i % 4 >= 1 ) { sliceUvs[i].x = newU; }
				}
			}
			else if( cutoffX >= verts[1].x && cutoffX <= verts[2].x )
			{
				for( int i = 0; i < 16; ++i )
				{
					if( i % 4 >= 2 ) { sliceVerts[i].x = cutoffX; }
				}
				
				fRatio = (cutoffX - verts[1].x) / (verts[2].x - verts[1].x);
				float newU = (uvs[2].x - uvs[1].x) * fRatio + uvs[1].x;
				for( int i = 0; i < 16; ++i )
				{
					if( i % 4 >= 2 ) { sliceUvs[i].x = newU; }
				}
			}
			else
			{
				for( int i = 0; i < 16; ++i )
				{
					if( i % 4 == 3 ) { sliceVerts[i].x = cutoffX; }
				}
							
				fRatio = (cutoffX - verts[2].x) / (verts[3].x - verts[2].x);
				float newU = (uvs[3].x - uvs[2].x) * fRatio +uvs[2].x;
				for( int i = 0; i < 16; ++i )
				{
					if( i % 4 == 3 ) { sliceUvs[i].x = newU; }
				}
			}
			
			MeshFilter filter = base.GetComponent<MeshFilter>();
			Mesh mesh = filter.mesh;
			mesh.vertices = sliceVerts;
			mesh.uv = sliceUvs;
		}
		else
		{
			float cutoffX = actualWidth*fRatio+verts[0].x;
			for( int i = 0; i < 4; ++i )
			{
				sliceVerts[i].x = verts[i].x;
				sliceVerts[i].y = verts[i].y;
				sliceVerts[i].z = verts[i].z;
				sliceUvs[i].x = uvs[i].x;
				sliceUvs[i].y = uvs[i].y;
			}
			
			sliceVerts[2].x = cutoffX;
			sliceVerts[3].x = cutoffX;
			float newU = (uvs[2].x - uvs[0].x) * fRatio + uvs[0].x;
			sliceUvs[2].x = newU;
			sliceUvs[3].x = newU;
			
			MeshFilter filter = base.GetComponent<MeshFilter>();
			Mesh mesh = filter.mesh;
			mesh.vertices = sliceVerts;
			mesh.uv = sliceUvs;
		}
	}
	public void verticalSlice(float fRatio)
	{
		fRatio = Mathf.Clamp(fRatio,0.0f,1.0f);
		if( is3x3 == true )
		{
			float cutoffY = actualHeight*fRatio+verts[0].y;			
			for( int i = 0; i < 16; ++i )
			{
				sliceVerts[i].x = verts[i].x;
				sliceVerts[i].y = verts[i].y;
				sliceVerts[i].z = verts[i].z;
				sliceUvs[i].x = uvs[i].x;
				sliceUvs[i].y = uvs[i].y;
			}
			
			if( cutoffY >= verts[0].y && cutoffY < verts[4].y )
			{
				for( int i = 4; i < 16; ++i )
				{
					sliceVerts[i].y = cutoffY;
				}
				fRatio = (cutoffY - verts[0].y) / (verts[4].y - verts[0].y);
				float newV = (uvs[4].y - uvs[0].y) * fRatio + uvs[0].y;
				for( int i = 4; i < 16; ++i )
				{
					sliceUvs[i].y = newV;
				}
			}
			else if( cutoffY >= verts[4].y && cutoffY <= verts[8].y )
			{
				for( int i = 8; i < 16; ++i )
				{
					sliceVerts[i].y = cutoffY;
				}
				fRatio = (cutoffY - verts[4].y) / (verts[8].y - verts[4].y);
				float newV = (uvs[8].y - uvs[4].y) * fRatio + uvs[4].y;
				for( int i = 8; i < 16; ++i )
				{
					sliceUvs[i].y = newV;
				}
			}
			else
			{
				for( int i = 12; i < 16; ++i )
				{
					sliceVerts[i].y = cutoffY;
				}
				fRatio = (cutoffY - verts[8].y) / (verts[12].y - verts[8].y);
				float newV = (uvs[12].y - uvs[8].y) * fRatio +uvs[8].y;
				for( int i = 12; i < 16; ++i )
				{
					sliceUvs[i].y = newV;
				}
			}
			
			MeshFilter filter = base.GetComponent<MeshFilter>();
			Mesh mesh = filter.mesh;
			mesh.vertices = sliceVerts;
			mesh.uv = sliceUvs;
		}
		else
		{
			float cutoffY = actualHeight*fRatio+verts[1].y;
			for( int i = 0; i < 4; ++i )
			{
				sliceVerts[i].x = verts[i].x;
				sliceVerts[i].y = verts[i].y;
				sliceVerts[i].z = verts[i].z;
				sliceUvs[i].x = uvs[i].x;
				sliceUvs[i].y = uvs[i].y;
			}
			
			sliceVerts[0].y = cutoffY;
			sliceVerts[3].y = cutoffY;
			float newV = (uvs[0].y - uvs[1].y) * fRatio + uvs[1].y;
			sliceUvs[0].y = newV;
			sliceUvs[3].y = newV;
			
			MeshFilter filter = base.GetComponent<MeshFilter>();
			Mesh mesh = filter.mesh;
			mesh.vertices = sliceVerts;
			mesh.uv = sliceUvs;
		}
	}
	public void SetUVs(Vector2 start, Vector2 range)
	{
		if( m_filter == null )
		{
			m_filter = base.GetComponent<MeshFilter>();
		}
		if(m_filter != null )
		{
			Mesh mesh = m_filter.mesh;
			Vector2[] uvs = mesh.uv;
			uvs[0] = new Vector2(start.x,start.y+range.y);
			uvs[1] = new Vector2(start.x,start.y);
			uvs[2] = new Vector2(start.x+range.x,start.y);
			uvs[3] = new Vector2(start.x+range.x,start.y+range.y);
			mesh.uv = uvs;
		}
	}
}
