/*
 * Plays the McTusk boss cutscene. Start plays the camera intro, slows the fish idle, restarts the
 * buoys one second apart, fades in and brings the trawler in, then shows the first line. On each
 * new line, including the final completion, Update restarts TalkAnims, which picks a McTusk
 * animation from TextIndex and IsComplete. Completion also hides the text, sends the trawler off
 * and runs FadeOut to load the fishing scene.
 */
using UnityEngine;
using System.Collections;

public class McTuskScene : BossSceneBase
{

	public Animation m_MainCameraAnim;
	public Animation m_TrawlerPivotAnim;
	public Animation m_McTuskAnim;
	
	public Animation m_FishAnim;
	public Animation m_BuoyLeftAnim;
	public Animation m_BuoyRightAnim;

	public GameObject m_ChatBox;
	public GameObject m_DialogueText;
	public Transform m_SunTransform;
	
	private BossDialogue m_BossDialogue;
	private string[] m_DialogueText1 = {"Text 1", "Text 2", "Text 3", "Text 4"};
	
	
	protected IEnumerator Start()
	{
		m_BossDialogue = new BossDialogue();
		m_BossDialogue.SetText(m_DialogueText1);		
		m_BossDialogue.SetDelays(9.0f, 3.33f);
		
		m_MainCameraAnim.Play("Camera_Intro");
		m_FishAnim["Fish_Idle"].speed = 0.75f;
		
		// The buoys are stopped a tenth of a second after the scene starts. Buoys then restarts
		// them one and two seconds later, so they play out of step.
		yield return new WaitForSeconds(0.1f);
		
		m_BuoyLeftAnim.Stop();
		m_BuoyRightAnim.Stop();
		StartCoroutine(Buoys());
	
		// fadeOut and fadeIn are sent in the same frame, with no wait between them.
		Camera.main.SendMessage("fadeOut");
		m_ChatBox.renderer.enabled = false;
		m_DialogueText.renderer.enabled = false;
		
		Camera.main.SendMessage("fadeIn");
		
		m_TrawlerPivotAnim.Play("McTusk_Trawler_Arrive");
			
		yield return new WaitForSeconds(5.0f);
		
		yield return new WaitForSeconds(0.5f);
		m_DialogueText.renderer.enabled = true;

		Dialogue();
		StartCoroutine(TalkAnims());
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
				
				m_TrawlerPivotAnim.Play("McTusk_Trawler_Depart");
				
				StartCoroutine(FadeOut());
			}
			else
			{
				Dialogue();
			}
			
			// Also started after completion, so the IsComplete branch plays the sleep animation.
			StartCoroutine(TalkAnims());
		}
		
		m_SunTransform.Rotate(0.0f, 0.0f, Time.deltaTime * 4.0f);
	}
	
	private IEnumerator TalkAnims()
	{	
		if (m_BossDialogue.TextIndex == 0 || m_BossDialogue.TextIndex == 2)
		{
			m_McTuskAnim.CrossFade("McTusk_Talk01");
			yield return new WaitForSeconds(3.33f);
			
			if (m_BossDialogue.TextIndex == 0 || m_BossDialogue.TextIndex == 2)
			{
				m_McTuskAnim.Play("McTusk_Idle");
			}
		}
		else if (m_BossDialogue.TextIndex == 1)
		{
			m_McTuskAnim.Play("McTusk_Talk02");
			yield return new WaitForSeconds(3.5f);
			
			if (m_BossDialogue.TextIndex == 1)
			{
				m_McTuskAnim.Play("McTusk_Idle");
			}
		}
		else if (m_BossDialogue.TextIndex == 3 && !m_BossDialogue.IsComplete)
		{		
			m_McTuskAnim.Play("McTusk_Talk02");
			yield return new WaitForSeconds(3.5f);
			
			// Re-checked after the wait so idle does not replace a newer line's animation.
			if (m_BossDialogue.TextIndex == 3 && !m_BossDialogue.IsComplete)
			{
				m_McTuskAnim.Play("McTusk_Idle");
			}
		}
		else if (m_BossDialogue.IsComplete)
		{
			m_McTuskAnim.Play("McTusk_Sleep");
		}
		else
		{
			m_McTuskAnim.Play("McTusk_Idle");
		}
	}
	
	
	void Dialogue()
	{
		m_DialogueText.GetComponent<TextMesh>().text = m_BossDialogue.Text;
	}
	
	IEnumerator FadeOut()
	{
		m_MainCameraAnim.Play("Camera_Outro");
			
		yield return new WaitForSeconds(3);
		
		Camera.main.SendMessage("fadeOut");
		
		yield return new WaitForSeconds(2);
					
		if (Settings.bInitialised)
		{  
			Application.LoadLevel("Fishing Scene");
		}
	}
	
	
	private IEnumerator Buoys()
	{
		yield return new WaitForSeconds(1.0f);
		m_BuoyLeftAnim.Play();
		yield return new WaitForSeconds(1.0f);
		m_BuoyRightAnim.Play();
	}
}
