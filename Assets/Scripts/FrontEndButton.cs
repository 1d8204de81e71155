/*
 * Adds button feedback to the base item's input events. Pressing swaps in downMaterial on the
 * PlaneMesh, crossfades downAnim and plays downSound unless volume is off. Release reverses this
 * through UpdateRelease. Awake sets the released event to send a message named after the
 * GameObject. bPressed lets Update restore the up look when the mouse goes up anywhere, because
 * the base class only calls OnReleased when the pointer is still over the item.
 */
using UnityEngine;

public class FrontEndButton : FrontEndItem
{
	PlaneMesh textureItem;
	
	public TextMesh textItem;
	public PlaneMesh iconItem;
	
	public float fUpBlendTime;
	
	public Material upMaterial;
	public Material downMaterial;
	
	public AudioClip downSound;	
	public AudioClip upSound;	
	public AudioClip errorSound;
	
	public AnimationClip downAnim;
	public AnimationClip upAnim;
	
	bool bPressed = false;
	
	Vector3 m_vOriginalScale	= new Vector3();
	
	void Awake()
	{
		Globals.checkLicenseState();
		textureItem = GetComponent<PlaneMesh>();
		
		// Example: a GameObject named "Play" sends "OnPlay" when released. The pressed event gets
		// an empty name, so nothing is sent on press.
		setReleasedEvent(getOnUpMethod());
		setPressedEvent("");
	
		// Saved so itemEnterPanel can restore the scale each time the owning panel is shown.
		m_vOriginalScale = transform.localScale;
	}
	
	public override void itemStart()
	{
		if (upMaterial != null && textureItem != null)
		{
			textureItem.setMaterial(upMaterial);
		}
		
		updateAnims();
	}

	public override void itemEnterPanel()
	{
		transform.localScale = m_vOriginalScale;
	}
		
	public void updateAnims() {
		if (animation != null) {
			// Drops the fixed-name clips and registers the assigned clips under their own names,
			// which the CrossFade calls use.
			if (animation.GetClip("up anim") != null) { animation.RemoveClip("up anim"); }
			if (animation.GetClip("down anim") != null) { animation.RemoveClip("down anim"); }
			
			if (upAnim != null && animation.GetClip(upAnim.name) == null) { animation.AddClip(upAnim, upAnim.name); }
			if (downAnim != null && animation.GetClip(downAnim.name) == null) { animation.AddClip(downAnim, downAnim.name); }
		}
	}
	
	public void updatePlane() {
		if (renderer != null) {			
			renderer.sharedMaterial = upMaterial;
		}		
	}
	
	void Update()
	{
		// Covers a release off the button, where OnReleased is not called, so the down material
		// and animation don't stick.
		if (bPressed && Input.GetMouseButtonUp(0))
		{	
			UpdateRelease();
		}		
		
		if(fUpBlendTime > 0.0f)
		{
			// PingPong gives a repeating 0→1→0 blend. With fUpBlendTime = 2 at Time.time = 3,
			// PingPong is 1 and val is 0.5.
			float val = Mathf.PingPong(Time.time,fUpBlendTime) / fUpBlendTime;
			renderer.material.SetFloat("_Blend", val);
			textureItem.renderer.material.SetFloat("_Blend", val);
		}
	}

	public override void OnPressed()
	{
		if (downMaterial != null && textureItem != null)
		{
			textureItem.setMaterial(downMaterial);
		}
		
		if (animation != null && downAnim != null)
		{	
			animation.CrossFade(downAnim.name, 0.1f);
		}		
		
		if (downSound != null && gameObject != null && GlobalSettings.Volume != GlobalSettings.VolumeSetting.Off)
		{
			AudioSource.PlayClipAtPoint(downSound, gameObject.transform.position);
		}

		bPressed = true;
		
		base.OnPressed();
	}
	
	public override void OnEnter()
	{		
		base.OnEnter();
		
		if (animation != null && downAnim != null)
		{	
			animation.CrossFade(downAnim.name, 0.1f);
		}				
	}
	
	public override void OnExit()
	{
		base.OnExit();

		if (animation != null && upAnim != null)
		{	
			animation.CrossFade(upAnim.name, 0.1f);
		}				
	}

	public override void OnReleased()
	{					
		// Visuals reset before the base class dispatches the release message.
		UpdateRelease();
		
		if (upSound != null && gameObject != null && GlobalSettings.Volume != GlobalSettings.VolumeSetting.Off)
		{
			AudioSource.PlayClipAtPoint(upSound, gameObject.transform.position, 1.0f);
		}
		
		base.OnReleased();
	}
	
	public void UpdateRelease()
	{
		bPressed = false;
		
		if (upMaterial != null && textureItem != null)
		{
			textureItem.setMaterial(upMaterial);
		}
		
		if (animation != null && upAnim != null)
		{	
			animation.CrossFade(upAnim.name, 0.1f);
		}				
	}
	
	public string getOnUpMethod()
	{
		return "On" + name;
	}
}
