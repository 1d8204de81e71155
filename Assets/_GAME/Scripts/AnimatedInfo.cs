/*
 * Shows a floating info object that fades in at startPos while facing the main camera, holds for
 * DisplayTime, then fades out while sliding from startPos to endPos, and finally deactivates its
 * GameObject. The four state objects are static and shared by every instance, so all per-instance
 * progress lives in m_fTime and m_fAlpha, which each state's Enter resets. Awake starts the
 * machine in Spawn, and every alpha change goes through updateColor to reach the attached
 * renderer, GUITexture or TextMesh.
 */
using UnityEngine;

public class AnimatedInfo : StateMachine<AnimatedInfo> {
	
    public Vector3 startPos = new Vector3();
	public Vector3 endPos = new Vector3();
	public Color  TargetColor = new Color(1,1,1,1);
	public float  FadeInTime = 0.2f;
	public float  DisplayTime = 1.0f;
	public float  FadeOutTime = 0.5f;
	
	private Color m_Color = new Color();
	private GUITexture m_texture;
	private TextMesh m_text;
	private float  m_fAlpha;
	private float  m_fTime;	

    
    /// <summary>
    /// Static and shared by all instances; the states keep no data of their own and work only on
    /// the entity passed to them.
    /// </summary>
    public static state_Spawn Spawn = new state_Spawn();
    public static state_Display Display = new state_Display();
    public static state_FadeOut FadeOut = new state_FadeOut();
    public static state_Dead Dead = new state_Dead();
	
	
	public class state_Spawn : State<AnimatedInfo> {
		public override void Enter(AnimatedInfo entity)
		{
			entity.transform.position = entity.startPos;
			entity.m_fAlpha = 0.0f;
			entity.updateColor();
			entity.m_fTime = 0.0f;
			
			
			// face camera
			Vector3 fPos = Camera.mainCamera.transform.position - entity.transform.position;
			fPos.Normalize();
			entity.transform.rotation = Quaternion.LookRotation( -fPos);
		}
		
		public override void Execute(AnimatedInfo entity, float fTime)
		{
			entity.m_fTime += Time.deltaTime;
			// Alpha ramps linearly with elapsed time, e.g. with FadeInTime 0.2 and target alpha 1,
			// alpha is 0.5 after 0.1s and reaches 1 at 0.2s, which switches to Display.
			entity.m_fAlpha = entity.TargetColor.a * entity.m_fTime/entity.FadeInTime;
			entity.updateColor();
			if( entity.m_fAlpha >= entity.TargetColor.a)
				entity.ChangeState( Display);
		}
		
		public override void Exit(AnimatedInfo entity)
		{
		}
	}
	
	public class state_Display : State<AnimatedInfo> {
		public override void Enter(AnimatedInfo entity)
		{
			entity.m_fTime = 0.0f;;
		}
		
		public override void Execute(AnimatedInfo entity, float fTime)
		{
			entity.m_fTime += Time.deltaTime;
			
			if( entity.m_fTime > entity.DisplayTime)
			{
				entity.ChangeState( FadeOut);
			}
		}
		
		public override void Exit(AnimatedInfo entity)
		{
		}
	}
	
	public class state_FadeOut : State<AnimatedInfo> {
		public override void Enter(AnimatedInfo entity)
		{
			// m_fTime counts down from FadeOutTime towards zero, so the ratio below runs from 1 to
			// 0.
			entity.m_fTime = entity.FadeOutTime;
		}
		
		public override void Execute(AnimatedInfo entity, float fTime)
		{
			float fRatio = entity.m_fTime/entity.FadeOutTime;
			float fInvRatio = Mathf.Clamp( (1.0f - fRatio), 0.0f, 1.0f);
			
			// Position moves from startPos to endPos as the fade runs, e.g. with FadeOutTime 0.5,
			// after 0.25s the object is halfway and alpha is half the target.
			entity.transform.position = Vector3.Lerp( entity.startPos, entity.endPos, fInvRatio);
			
			entity.m_fTime -= Time.deltaTime;
			entity.m_fAlpha = entity.TargetColor.a * fRatio;
			entity.updateColor();
		
			// updateColor clamps alpha at zero, so this fires once m_fTime has dropped to or below
			// zero.
			if( entity.m_Color.a <= 0.0f)
			{
				entity.ChangeState( Dead);
			}
		}
		
		public override void Exit(AnimatedInfo entity)
		{
		}
	}
	
	public class state_Dead : State<AnimatedInfo> {
		public override void Enter(AnimatedInfo entity)
		{
			entity.gameObject.active = false;
		}
		
		public override void Execute(AnimatedInfo entity, float fTime)
		{
			
		}
		
		public override void Exit(AnimatedInfo entity)
		{
		}
	}
	
	
	public override AnimatedInfo getOwner()
	{
		return this;
	}
	
	void Awake()
	{
		ChangeState( Spawn);	
		
		m_texture = GetComponent<GUITexture>();
		m_text = GetComponent<TextMesh>();
	}

	// Use this for initialization
	void Start () {
		
	}
	
	/// <summary>
	/// Clamps alpha to 0..1, keeps TargetColor's RGB and pushes the result to whichever of the
	/// three display components is present.
	/// </summary>
	void updateColor()
	{
		if( m_fAlpha < 0.0f)
			m_fAlpha = 0.0f;
		if( m_fAlpha > 1.0f)
			m_fAlpha = 1.0f;
		
		m_Color = TargetColor;
		m_Color.a = m_fAlpha;
		if( renderer != null)
			renderer.material.color = m_Color;
		if( m_texture != null)
			m_texture.color = m_Color;
		if( m_text != null && m_text.renderer.material != null)
			m_text.renderer.material.color = m_Color;
		
	}
	
	public TextMesh getText()
	{
		return m_text;
	}
}
