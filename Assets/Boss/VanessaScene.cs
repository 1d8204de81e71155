/*
 * Plays a scripted intro in which the boss character talks to the player. Start fades the camera,
 * starts the trawler and body animations, and shows the first dialogue page after 4.5 seconds.
 * Update then moves to the next page whenever BossDialogue says it is due, pairing each page with
 * a body animation from TalkAnims. After the last page it sends the trawler off, plays the camera
 * outro and loads the fishing scene.
 */
using UnityEngine;
using System.Collections;

public class VanessaScene : BossSceneBase
{
    public Animation m_MainCameraAnim;
    public Animation m_TrawlerPivotAnim;
    public Animation m_VanessaBodyPivotAnim;
    public GameObject m_ChatBox;
    public GameObject m_DialogueText;
    public Transform m_SunTransform;
    public ParticleEmitter m_EggParticles;

    private BossDialogue m_BossDialogue;
    private string[] m_DialogueText1 = {"Little\nPenguins!\n\nYou must\nhelp me!", "My children\nneed me here,\nbut they're\nhungry!", "Please bring\nthem\nsomething\nto eat!", "Now go!\n\nAnd please\nreturn with\nsome fish!"};

    IEnumerator Start()
    {
        // Assigned before the first yield, so it already exists when Update first runs.
        m_BossDialogue = new BossDialogue();
        m_BossDialogue.SetText(m_DialogueText1);
        m_BossDialogue.SetDelays(9.0f, 3.5f);
        StartCoroutine(EggParticles());

        m_MainCameraAnim.Play("Camera_Intro");
        m_ChatBox.renderer.enabled = false;
        m_DialogueText.renderer.enabled = false;
        Camera.main.SendMessage("fadeOut");
        Camera.main.SendMessage("fadeIn");
        m_TrawlerPivotAnim.Play("Vanessa_Trawler_Arrive");
        m_VanessaBodyPivotAnim.Play("Vanessa_Intro");

        yield return new WaitForSeconds(4.0f);
        yield return new WaitForSeconds(0.5f);
        m_DialogueText.renderer.enabled = true;
        Dialogue();
        StartCoroutine(TalkAnims());
    }

    void Update()
    {
        base.Update();

        if (m_BossDialogue.ShouldShowNext())
        {
            if (m_BossDialogue.IsComplete)
            {
                m_ChatBox.renderer.enabled = false;
                m_DialogueText.renderer.enabled = false;
                m_TrawlerPivotAnim.Play("Vanessa_Trawler_Depart");
                StartCoroutine(FadeOut());
            }
            else
            {
                Dialogue();
                StartCoroutine(TalkAnims());
            }
        }

        // Turns the sun 4 degrees per second about its z axis.
        m_SunTransform.Rotate(0, 0, (Time.deltaTime * 4.0f));
    }

    private IEnumerator TalkAnims()
    {
        // Pages 0 and 2 share the same talk animation and timing.
        if (m_BossDialogue.TextIndex == 0 || m_BossDialogue.TextIndex == 2)
        {
            m_VanessaBodyPivotAnim.Play("Vanessa_Talk01");
            yield return new WaitForSeconds(3.5f);

            // Returns to idle only if the page has not changed during the wait, so a newer page's
            // animation is not overwritten.
            if (m_BossDialogue.TextIndex == 0 || m_BossDialogue.TextIndex == 2)
            {
                m_VanessaBodyPivotAnim.Play("Vanessa_Idle");
            }
        }
        else if (m_BossDialogue.TextIndex == 1)
        {
            m_VanessaBodyPivotAnim.Play("Vanessa_Talk02");
            yield return new WaitForSeconds(2.5f);

            if (m_BossDialogue.TextIndex == 1)
            {
                m_VanessaBodyPivotAnim.Play("Vanessa_Idle");
            }
        }
        else if (m_BossDialogue.TextIndex == 3)
        {
            // The last page's animation is left running, with no return to idle.
            m_VanessaBodyPivotAnim.Play("Vanessa_GoAway");
        }
        else
        {
            m_VanessaBodyPivotAnim.Play("Vanessa_Idle");
        }
    }

    private void Dialogue()
    {
        m_DialogueText.GetComponent<TextMesh>().text = m_BossDialogue.Text;
    }

    private IEnumerator FadeOut()
    {
        m_MainCameraAnim.Play("Camera_Outro");
        yield return new WaitForSeconds(3.0f);

        Camera.main.SendMessage("fadeOut");
        yield return new WaitForSeconds(2.0f);
        // The fishing scene loads only when Settings reports it is initialised; otherwise the
        // scene stays faded out.
        if (Settings.bInitialised)
        {
            Application.LoadLevel("Fishing Scene");
        }
    }

    IEnumerator EggParticles()
    {
        // Counted from Start, because Start launches this coroutine.
        yield return new WaitForSeconds(11.57f);
        m_EggParticles.emit = true;
    }
}
