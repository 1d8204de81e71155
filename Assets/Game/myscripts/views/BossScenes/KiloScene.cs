/*
 * Plays the Kilo boss cutscene. Start fades in and starts the boat, camera and Kilo animations;
 * after five seconds it shows the chat box and fish, then the first line. Update advances the
 * BossDialogue each frame. When the dialogue completes, Update hides the text, plays the departure
 * animations and runs FadeOut.
 */
using UnityEngine;
using System.Collections;

public class KiloScene : BossSceneBase
{
	public Animation m_MainCameraAnim;
	public Animation m_TrawlerPivotAnim;
	public Animation m_KiloAnim;
	public Animation m_PiccoloAnim;
	public Animation m_Fish01Anim;
	public Animation m_Fish01bAnim;
	public Animation m_Fish02Anim;
	public Animation m_Fish02bAnim;
	
	public GameObject m_ChatBox;
	public GameObject m_DialogueText;
	public ParticleEmitter m_LeafParticles;
	
	private BossDialogue m_BossDialogue;
	private string[] m_DialogueText1 = {"Text 1", "Text 2", "Text 3", "Text 4"};
	
	
	protected IEnumerator Start()
	{
		m_BossDialogue = new BossDialogue();
		m_BossDialogue.SetText(m_DialogueText1);		
		m_BossDialogue.SetDelays(9.0f, 2.0f);
		
		
		Camera.main.SendMessage("fadeOut");
		m_ChatBox.renderer.enabled = false;
		m_DialogueText.renderer.enabled = false;
		
		// Two Simulate calls per pass advance the leaf emitter by twenty seconds in total before
		// the fade-in.
		for (int i = 0; i < 10; i++)
		{
			m_LeafParticles.Simulate( 1.0f );
			m_LeafParticles.Simulate( 1.0f );
		}
		
		Camera.main.SendMessage("fadeIn");
		
		m_TrawlerPivotAnim.Play("boat");
		m_MainCameraAnim.Play("camera");	
		
		m_KiloAnim.Play("kilo");
			
		yield return new WaitForSeconds(5.0f);
		m_ChatBox.renderer.enabled = true;
		
		m_Fish01Anim.Play("fish_01");
		m_PiccoloAnim.CrossFade("piccolo");
		m_Fish02bAnim.Play("fish_02b");
		
		yield return new WaitForSeconds(0.5f);
		m_DialogueText.renderer.enabled = true;
		Dialogue();
	}
	
	new protected void Update()
	{
		base.Update();

		if (m_BossDialogue.ShouldShowNext())
		{
			if (m_BossDialogue.IsComplete)
			{
				m_ChatBox.renderer.enabled = false;
				m_DialogueText.renderer.enabled = false;
				
				m_TrawlerPivotAnim.Play("boat2");
				m_PiccoloAnim.Play("piccolo2");
				m_KiloAnim.Play("kilo");
				
				m_Fish02Anim.Play("fish_02");
				
				StartCoroutine(FadeOut());
			}
			else
			{
				Dialogue();
			}
		}
		
		// These calls are issued every frame while the line index is 0 or 2, not once per line.
		if ((m_BossDialogue.TextIndex == 0) || (m_BossDialogue.TextIndex == 2))
		{		
			m_KiloAnim.CrossFade("kilo2");
			m_Fish01bAnim.Play("fish_01b");
		}
	}
	
	
	void Dialogue()
	{
		m_DialogueText.GetComponent<TextMesh>().text = m_BossDialogue.Text;
	}
	
	IEnumerator FadeOut()
	{
		// No camera outro plays here. The level loads five seconds after the dialogue completes,
		// and only if Settings is initialised.
		yield return new WaitForSeconds(3);
		
		Camera.main.SendMessage("fadeOut");
		
		yield return new WaitForSeconds(2);
					
		if (Settings.bInitialised)
		{  
			Application.LoadLevel("Fishing Scene");
		}
	}
}
