/*
 * Drives the boss trawler's visuals and sounds. Game code starts the arrive, out-of-time, leave or
 * sinking sequence, and each one sets m_AnimType, which UpdateAudio then reads to pan and stop the
 * chugging sound. Every frame the hull is tinted by blending m_Colours along the game time ratio,
 * through one material shared by every mesh under this object except the swearing bubble and the
 * goggles. Delayed one-shot sounds are queued as a flag plus a countdown that UpdateAudio fires
 * once. Hide deactivates both trawler objects and resets scale, particles, tint and queued sounds.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrawlerScript : MonoBehaviour
{
    private enum eAnimType
    {
        None,
        Arriving,
        Leaving,
        OutOfTime,
        Sinking,
    }

    //references
    public GameScript m_GameScript;
    public GameObject m_Trawler;
    public Animation m_TrawlerAnim;
    public GameObject m_TrawlerSinking;
    public Animation m_TrawlerSinkingAnim;
    public Transform m_ExplosionPrefab;
    public Animation m_GrumbleAnim;
    public Animation m_GrumbleSwearingAnim;
    public MeshRenderer m_GrumbleSwearingMesh;
    public MeshRenderer m_SinkingPiccoloGogglesMesh;
    public Animation m_PiccoloAnim;
    public Color[] m_Colours;
    public AudioSource m_TrawlerChuggingAudio;
    public ParticleEmitter m_TrawlerSmokeEmitter;
    
    /// <summary>
    /// Set by the last sequence started. UpdateAudio and GetTrawlerAnimProgress read it to choose
    /// between the arrive and leave clips, and any value other than Arriving or Leaving stops the
    /// chugging sound.
    /// </summary>
    private eAnimType m_AnimType;   
    private Vector3 m_GrumbleDefaultScale;
    /// <summary>
    /// Blend position last applied. At -1 the next UpdateColour differs from it by more than the
    /// 0.01 threshold for any ratio of zero or above, so the tint is reapplied.
    /// </summary>
    private float m_fColourVal;
    private Color m_Colour;
    private Material m_Material;
    private bool m_bPlaySwearingSound;
    private float m_fSwearingSoundTimer;
    private bool m_bPlayBoatSinkingAlarmSound;
    private float m_fBoatSinkingAlarmSoundTimer;
    
    private void Awake()
    {
        // Inactive children are included (true), so meshes that are hidden at this point still
        // receive the shared material.
        MeshRenderer[] meshes = GetComponentsInChildren<MeshRenderer>(true);
        List<MeshRenderer> list = new List<MeshRenderer>(meshes);
        // These two stay out of the shared material: the bubble keeps its own look, and SetColour
        // tints the goggles separately.
        list.Remove(m_GrumbleSwearingMesh);
        list.Remove(m_SinkingPiccoloGogglesMesh);
        meshes = list.ToArray();
        // Reading .material gives the first mesh its own material instance, and assigning it as
        // sharedMaterial to the rest lets one colour write in SetColour tint them all. At least
        // one mesh must remain after the two removals, or this index fails.
        m_Material = meshes[0].material;
        int count = meshes.Length;
        for (int i = 1; i < count; ++i)
        {
            meshes[i].sharedMaterial = m_Material;
        }

        // Stored so Hide can restore the scale after animations have changed it.
        m_GrumbleDefaultScale = m_GrumbleAnim.transform.localScale;
    }

    void Start()
    {
        m_AnimType = eAnimType.None;
        m_fColourVal = -1.0f;
        m_Colour = Color.white;
    }

    private void OnEnable()
    {
        // Cleared on enable so that a countdown queued before the object was disabled does not
        // fire later.
        m_bPlaySwearingSound = false;
        m_bPlayBoatSinkingAlarmSound = false;
    }

    void Update()
    {        
        UpdateColour();
        UpdateAudio();
    }

    public void Hide()
    {
        m_Trawler.SetActiveRecursively(false);
        m_TrawlerSinking.SetActiveRecursively(false);
        m_GrumbleAnim.transform.localScale = m_GrumbleDefaultScale;

        // turn off particle effects 
        ParticleEmitter[] particleArray = GetComponentsInChildren<ParticleEmitter>(true);        
        foreach (ParticleEmitter particleEmitter in particleArray)
        {
            particleEmitter.ClearParticles();
        }

        //reset colour
        m_fColourVal = -1.0f;
        m_Colour = Color.white;
        SetColour(m_Colour);

        //reset audio
        m_bPlaySwearingSound = false;
        m_bPlayBoatSinkingAlarmSound = false;
    }

    public void ArriveAnimation()
    {
        // On low-spec devices the character's automatic animation is turned off.
        if (Settings.LowSpec)
        {
            m_GrumbleAnim.playAutomatically = false;
            m_GrumbleAnim.Stop();
        }
        m_TrawlerSmokeEmitter.emit = true;
        m_TrawlerSinking.SetActiveRecursively(false);
        m_Trawler.SetActiveRecursively(true);
        m_GrumbleSwearingAnim.gameObject.SetActiveRecursively(false);
        m_TrawlerAnim.Play("trawler_arrive");
        m_TrawlerAnim.CrossFade("trawler_bob", 5.0f);
        // Starts fully left. The first UpdateAudio while arriving snaps it to -0.7 and then moves
        // it toward the centre.
        m_TrawlerChuggingAudio.pan = -1.0f;
        if (GlobalSettings.Volume != GlobalSettings.VolumeSetting.Off)
        {
            m_TrawlerChuggingAudio.Play();
        }
        m_AnimType = eAnimType.Arriving;
    }

    public float GetArriveAnimationLengthSecs()
    {
        AnimationClip clip = m_TrawlerAnim.GetClip("trawler_arrive");
        if (clip != null)
        {           
            return clip.length;
        }
        // Falls back to one second when the clip is missing, so callers waiting on the length
        // still get a positive value.
        return 1.0f;
    }
    public float GetLeaveAnimationLengthSecs()
    {
        AnimationClip clip = m_TrawlerAnim.GetClip("trawler_leave");
        if (clip != null)
        {
            return clip.length;
        }
        return 1.0f;
    }

    public void OutOfTimeAnimation()
    {
        m_GrumbleAnim.Play("Piccolo_Idle02");
        m_GrumbleSwearingAnim.gameObject.SetActiveRecursively(true);
        m_GrumbleSwearingAnim.Play("Grumble swear bubble");

        m_AnimType = eAnimType.OutOfTime;
        m_bPlaySwearingSound = true;
        // The swear sound plays a quarter second after the bubble appears, counted down in
        // UpdateAudio.
        m_fSwearingSoundTimer = 0.25f;
    }

    public void LeaveAnimation()
    {
        m_TrawlerSmokeEmitter.emit = true;
        m_TrawlerAnim.CrossFade("trawler_leave", 1.5f );
        m_GrumbleAnim.Play("Piccolo_Celebrate");
        m_PiccoloAnim.Play("Grumble_Celebrate");
        // Leaving starts centred, and UpdateAudio pans it right as the clip progresses.
        m_TrawlerChuggingAudio.pan = 0.0f;
        if (GlobalSettings.Volume != GlobalSettings.VolumeSetting.Off)
        {
            m_TrawlerChuggingAudio.Play();
        }

        m_AnimType = eAnimType.Leaving;
    }

    public void SinkingAnimation()
    {
        if (m_ExplosionPrefab != null)
        {
            Vector3 pos = m_TrawlerSinking.transform.position;
            Transform explosion = (Transform)Instantiate(m_ExplosionPrefab, pos, Quaternion.identity);
            // The explosion instance removes itself after four seconds.
            Destroy(explosion.gameObject, 4.0f);
        }

        m_Trawler.SetActiveRecursively(false);
        SetColour(m_Colour); //sinking trawler needs tinting too
        m_TrawlerSinking.SetActiveRecursively(true);
        m_TrawlerSinkingAnim.Play("Trawler_Sinking");

        m_AnimType = eAnimType.Sinking;
        SoundUtil.PlaySFX(m_GameScript.m_Sounds.m_Bomb);
        SoundUtil.PlaySFX(m_GameScript.m_Sounds.m_BoatExplosionSplash);
        m_bPlayBoatSinkingAlarmSound = true;
        // The alarm follows the blast sounds by one second, through the countdown in UpdateAudio.
        m_fBoatSinkingAlarmSoundTimer = 1.0f;
    }

    public bool IsSinking()
    {
        return m_TrawlerSinking.active;
    }

    public bool IsAnimationComplete()
    {
        // While the sinking object is active, completion follows its own animation rather than the
        // hidden trawler's.
        if (m_TrawlerSinking.active)
        {
            return !m_TrawlerSinkingAnim.isPlaying;
        }

        return !m_TrawlerAnim.isPlaying;
    }
  
    public float GetTrawlerAnimProgress()
    {
        if (m_TrawlerAnim.isPlaying)
        {
            // Every anim type other than Arriving reads the leave clip. Example: a state time of 3
            // in a 6-second clip gives 0.5, and when nothing is playing the result is 1.
            AnimationState state = m_TrawlerAnim[m_AnimType == eAnimType.Arriving ? "trawler_arrive" : "trawler_leave"];
            return state.time / state.length;
        }

        return 1.0f;
    }

    private void UpdateAudio()
    {
        //trawler chugging sound        
        if (m_TrawlerChuggingAudio.isPlaying)
        {
            bool bStopped = false;

            if (m_AnimType == eAnimType.Arriving || m_AnimType == eAnimType.Leaving)
            {
                AnimationState state = m_TrawlerAnim[m_AnimType == eAnimType.Arriving ? "trawler_arrive" : "trawler_leave"];
                float progress = state.time / state.length;

                // must stop before anim completes to allow music to play
                if (!m_TrawlerAnim.isPlaying || ( m_AnimType == eAnimType.Arriving && progress > 0.75f))
                {
                    m_TrawlerChuggingAudio.Stop();
                    bStopped = true;
                }
                else
                {
                    if (m_AnimType == eAnimType.Arriving)
                    {
                        // Arrive pans from -0.7 at the start toward the centre, so progress 0.5
                        // gives -0.35. The sound is cut after 0.75, so the pan never gets past
                        // about -0.175.
                        m_TrawlerChuggingAudio.pan = -0.7f + (progress * 0.7f);
                    }
                    else
                    {
                        // Leave pans from the centre to 0.7 on the right as the clip runs.
                        m_TrawlerChuggingAudio.pan = (progress * 0.7f);
                    }
                }
            }
            else
            {
                // None, OutOfTime and Sinking all stop the chugging at once.
                m_TrawlerChuggingAudio.Stop();
                bStopped = true;
            }

            if (bStopped && Settings.LowSpec)
            {
                // On low-spec devices the smoke emitter stops together with the sound.
                m_TrawlerSmokeEmitter.emit = false;
            }
        }

        //trawler sinking alarm
        if ( m_bPlayBoatSinkingAlarmSound)
        {
            m_fBoatSinkingAlarmSoundTimer -= Time.deltaTime;
            // Fires on the first frame the countdown drops below zero, then clears the flag so it
            // plays once per queue.
            if (m_fBoatSinkingAlarmSoundTimer < 0.0f)
            {
                SoundUtil.PlaySFX(m_GameScript.m_Sounds.m_BoatSinkingAlarm);
                m_bPlayBoatSinkingAlarmSound = false;
            }
        }

        //time up swearing
        if (m_bPlaySwearingSound)
        {
            m_fSwearingSoundTimer -= Time.deltaTime;
            if (m_fSwearingSoundTimer < 0.0f)
            {
                // Random.Range with integer bounds excludes the top, so 0 and 1 each pick one of
                // the two swear clips.
                SoundUtil.PlaySFX(Random.Range(0,2)==0 ? m_GameScript.m_Sounds.m_TimeUpGrumbleSwears : m_GameScript.m_Sounds.m_TimeUpGrumbleSwears2 );
                m_bPlaySwearingSound = false;
            }
        }
    }

    private void UpdateColour()        
    {
        int numColours = m_Colours.Length;
        // With fewer than two colours there is nothing to blend, and the tint is left as it is.
        if ( numColours > 1)
        {
            float fColourValue = m_GameScript.GetGameTimeRatio();
            // Scaling by 0.99*(n-1) keeps index+1 inside the array when the ratio is 1. Example
            // with 3 colours: ratio 0.5 gives 0.99, which is index 0 with a 0.99 blend toward
            // colour 1. Ratio 1 gives 1.98, which is index 1 with a 0.98 blend toward colour 2.
            fColourValue *= 0.99f * (numColours - 1);
            
            // Skips the material write unless the value has moved by more than 0.01.
            if ( Mathf.Abs(fColourValue-m_fColourVal) > 0.01f)
            {
                m_fColourVal = fColourValue;
                int index = (int)fColourValue;
                fColourValue -= index;

                m_Colour = Color.Lerp(m_Colours[index], m_Colours[index + 1], fColourValue);
                SetColour(m_Colour);
            }
        }
    }

    /// <summary>
    /// Writes to the hull's shared material, which covers every mesh collected in Awake, and to the
    /// goggles' own material, which Awake left out.
    /// </summary>
    private void SetColour(Color c)
    {
        //trawler hull
        m_Material.color = c;

        //sinking goggles
        m_SinkingPiccoloGogglesMesh.material.color = c;
    }
}
