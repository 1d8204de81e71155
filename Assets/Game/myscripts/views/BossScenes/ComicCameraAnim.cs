/*
 * Moves an orthographic camera through a list of ComicCameraPos waypoints, alternating between
 * Moving toward the next waypoint and Waiting there. Partway through a move it starts a
 * comic-frame crossfade in ComicStripMeshes and plays a sound effect. BeginAnim resets the run,
 * and IsAnimComplete reports when the last waypoint is reached or Fire1 is released. Both timers
 * scale by m_fMasterSpeedRatio, so a value of 2.0 halves every move and wait.
 */
using UnityEngine;


public class ComicCameraAnim : MonoBehaviour
{
	public ComicStripMeshes	m_ComicMeshes;
	
	public MeshRenderer		m_MeshRenderer;
	
	public ComicCameraPos[]  m_AnimPositions;
	
	public Camera			m_MainCamera;
	
	public int[]			m_MaskGreys;
	
	public SoundEffectScript m_SFXScript;
		
	private enum eState : int
	{
		Moving,
		Waiting,
	}

	private eState		m_State;
	private int			m_PosIndex;	
	private float		m_fMoveTime = 0.0f;
	private float		m_fWaitTime = 0.0f;
	
	public float        m_fMasterSpeedRatio = 1.0f;	
	public float		m_fComicFrameFadeDuration = 0.7f;
	public int			m_NumComicFrames = 9;
	
	private bool		m_bFinished;
	
	private int			m_ComicFrame;
	
	void Awake ()
	{		
	}
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{				
		if (m_bFinished)
		{
			return;
		}
		
		
		if (Input.GetButtonUp("Fire1"))
		{
			m_bFinished = true;
		}
		
		// Needs at least two waypoints, because the next one is read on every frame.
		ComicCameraPos currentPos = m_AnimPositions[m_PosIndex];
		ComicCameraPos nextPos = m_AnimPositions[m_PosIndex + 1];
		
		if (m_State == eState.Moving)
		{			
			m_fMoveTime += Time.deltaTime * m_fMasterSpeedRatio;
			
			// Crossfades once per move, after 20 percent of it (0.4 s into a 2 s move), and only
			// when the next waypoint shows a new comic frame and frames remain. With 9 frames, the
			// last fade starts from frame 7.
			if (m_ComicFrame < (m_NumComicFrames - 1) && (currentPos.ComicFrame != nextPos.ComicFrame) && (m_ComicFrame != nextPos.ComicFrame) && (m_fMoveTime > (currentPos.MoveDuration * 0.2f)))
			{
				BeginComicFrameCrossFade();		
				m_ComicFrame = nextPos.ComicFrame;
				m_SFXScript.PlaySoundEffect(m_PosIndex + 1);
			}
				
			if (m_fMoveTime > currentPos.MoveDuration)
			{
				m_fWaitTime = 0.0f;
				m_State = eState.Waiting;
			}
		}
		else if (m_State == eState.Waiting)
		{
			m_fWaitTime += Time.deltaTime * m_fMasterSpeedRatio;
			// The wait uses the WaitTime of the waypoint just arrived at.
			if (m_fWaitTime > nextPos.WaitTime)
			{
				// Stops advancing at Length - 2 so the m_PosIndex + 1 lookup stays in range; with
				// 5 waypoints, index 3 is the last segment.
				if (m_PosIndex < (m_AnimPositions.Length - 2))
				{
					m_PosIndex++;
					
					m_fMoveTime = 0.0f;
					m_State = eState.Moving;
				}
				else
				{
					m_bFinished = true;
				}
			}
		}
				
		UpdateCameraPos();
	}
	

	
	
	///////////////////////////////////////////////
	/// Public
	///////////////////////////////////////////////
	
	
	
	public bool IsAnimComplete()
	{
		return m_bFinished;
	}
	
	public void BeginAnim()
	{
		m_State = eState.Moving;
		m_PosIndex = 0;
		m_fMoveTime = 0.0f;
		m_fWaitTime = 0.0f;
		m_bFinished = false;
		
		m_ComicFrame = 0;
		UpdateCameraPos();
	}
	

	
	void UpdateCameraPos()
	{
		ComicCameraPos currentPos = m_AnimPositions[m_PosIndex];
		ComicCameraPos nextPos = m_AnimPositions[m_PosIndex + 1];
		
		Transform currentTransform = currentPos.transform;
		Transform nextTransform = nextPos.transform;

		// Once a move ends, the clamp holds the camera on the next waypoint during the wait. The
		// smoothstep easing turns a t of 0.25 into 0.15625.
		float tMove = m_fMoveTime / currentPos.MoveDuration;

		tMove = EaseInOut(Mathf.Clamp01(tMove));

		Vector3 pos = Vector3.Lerp(currentTransform.position, nextTransform.position, tMove);
		float orthosize = Mathf.Lerp(currentPos.camera.orthographicSize, nextPos.camera.orthographicSize, tMove);

		m_MainCamera.transform.position = pos;
		m_MainCamera.orthographicSize = orthosize;
	}
	
	
	void BeginComicFrameCrossFade()
	{
		m_ComicMeshes.BeginComicFrameCrossFade(m_ComicFrame);
	}
	
	static float EaseInOut(float t)
	{
    	return 3.0f * t * t - 2.0f * t * t * t;
	}			
}
