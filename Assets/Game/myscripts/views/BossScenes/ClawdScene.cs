/*
 * Plays the Clawd boss cutscene. The coroutine Start prewarms the snow, fades in and plays the
 * camera and trawler arrival, then shows the first dialogue line and starts the talk and fish
 * loops. Update polls the BossDialogue each frame and shows the next line with a matching talk
 * animation. Once the dialogue is complete, Update hides the text, sends the trawler away and runs
 * FadeOut, which loads the fishing scene. Update and TalkAnims both read m_BossDialogue's
 * TextIndex to choose animations.
 */
using UnityEngine;
using System;
using System.Collections;

public class ClawdScene : BossSceneBase
{
	public Animation m_MainCameraAnim;
	public Animation m_TrawlerPivotAnim;
	public Animation m_ClawdPivotAnim;
	public Animation m_FishAnim;
	
	public GameObject m_ChatBox;
	public GameObject m_DialogueText;
	public Transform m_SunTransform;
	public ParticleEmitter m_BackgroundSnow;
	public ParticleEmitter m_ForegroundSnow;
	
	private BossDialogue m_BossDialogue;
	private string[] m_DialogueText1 = {"Text 1", "Text 2", "Text 3", "Text 4"};
	
	
	protected IEnumerator Start()
	{
		// Created before the first yield, so it already exists by the first Update, which reads it
		// every frame.
		m_BossDialogue = new BossDialogue();
		m_BossDialogue.SetText(m_DialogueText1);		
		m_BossDialogue.SetDelays(9.0f, 1.75f);
		
		Camera.main.SendMessage("fadeOut");
		m_ChatBox.renderer.enabled = false;
		m_DialogueText.renderer.enabled = false;
		
		// Ten one-second Simulate steps advance both emitters by ten seconds between the fade
		// messages, so snow is already falling when the scene fades in.
		for (int i = 0; i < 10; i++)
		{
			m_BackgroundSnow.Simulate( 1.0f );
			m_ForegroundSnow.Simulate( 1.0f );
		}
		
		Camera.main.SendMessage("fadeIn");
		
		m_MainCameraAnim.Play("Clawd_Camera_Intro");
		m_TrawlerPivotAnim.Play("Clawd_Trawler_Arrive");
			
		yield return new WaitForSeconds(5.0f);
		
		yield return new WaitForSeconds(0.5f);
		m_DialogueText.renderer.enabled = true;

		Dialogue();
		StartCoroutine(TalkAnims());
		StartCoroutine(FishIdle());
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
				
				m_TrawlerPivotAnim.Play("Clawd_Trawler_Depart");
				StartCoroutine(FadeOut());
			}
			else
			{	
				Dialogue();
				StartCoroutine(TalkAnims());
			}
		}
		
		m_SunTransform.Rotate(0.0f, 0.0f, Time.deltaTime * 4.0f);
	}
	
	
	private IEnumerator FishIdle()
	{
		while (true) 
		{
			// Range with int arguments excludes the upper bound, so this picks 1, 2 or 3: a
			// one-in-three chance of playing the fish animation every three seconds.
			if (UnityEngine.Random.Range(1, 4) == 1)
			{
				m_FishAnim.Play();
				yield return new WaitForSeconds(3);
			} 
			else 
			{
				yield return new WaitForSeconds(3);
			}
		}
	}
	
	private IEnumerator TalkAnims()
	{	
		if (m_BossDialogue.TextIndex == 0 || m_BossDialogue.TextIndex == 2)
		{
			m_ClawdPivotAnim.Play("Clawd_Talk01");
			yield return new WaitForSeconds(1.75f);
			
			// Re-checked after the wait so that, if the dialogue has moved on, idle does not cut
			// off the newer line's talk animation.
			if (m_BossDialogue.TextIndex == 0 || m_BossDialogue.TextIndex == 2)
			{
				m_ClawdPivotAnim.Play("Clawd_Idle");
			}
		}
		else if (m_BossDialogue.TextIndex == 1)
		{
			m_ClawdPivotAnim.Play("Clawd_Talk02");
			yield return new WaitForSeconds(3.75f);
			
			if (m_BossDialogue.TextIndex == 1)
			{
				m_ClawdPivotAnim.Play("Clawd_Idle");
			}
		}
		else if (m_BossDialogue.TextIndex == 3 && !m_BossDialogue.IsComplete)
		{
			m_ClawdPivotAnim.Play("Clawd_GoAway");
			yield return new WaitForSeconds(2.75f);
			m_ClawdPivotAnim.Play("Clawd_Idle");
		}
		else
		{
			m_ClawdPivotAnim.Play("Clawd_Idle");
		}
	}
	
	
	void Dialogue()
	{
		m_DialogueText.GetComponent<TextMesh>().text = m_BossDialogue.Text;
	}
	
	IEnumerator FadeOut()
	{
		m_MainCameraAnim.Play("Clawd_Camera_Outro");
			
		yield return new WaitForSeconds(3);
		
		Camera.main.SendMessage("fadeOut");
		
		yield return new WaitForSeconds(2);
					
		if (Settings.bInitialised)
		{  
			Application.LoadLevel("Fishing Scene");
		}
	}
}
