using UnityEngine;
using System.Collections.Generic;

public class VolumeScript : MonoBehaviour {
	//Volume values
	public Texture2D[] m_VolumeTextures;

	//Music Note
	public GameObject PartcleCopy;
	public Texture2D[] particleTextures;
	public Vector3 EmitPosition = Vector3.zero;
	public Vector3 Direction = Vector3.zero;
	private Vector3 vec3EmitPos;

	public float EmitTime;
    public float MaxSpeed;
    public float MinSpeed;
    public Vector3 MaxDisplacement = Vector3.zero;
    public float MusicNoteDeathTime;
    public int NumberOfNotes;

	private class MusicNoteParticles
	{
	    public GameObject ParticleObject;				//The single musicnote object we're editing
        public PlaneMesh planeMeshRef;						//Save the PlaneMesh ref so that we don't use GetComponent<>() every frame
        public Transform transformRef;						//The transform ref for edit, same reason as above
    	public Renderer rendererRef;
    	
	    public float fAliveTime;				//The time the note has aged
	    public float fSpeed;					//The speed in which it rises
	}
	private List<MusicNoteParticles> listParticles = new List<MusicNoteParticles>();

	private float fTimer;							//The timer
	private int ParticleIndex;						//Index for the next particle in the list to send out

	// Use this for initialization
	void Start () {
        Direction.Normalize();

	//set the volume texture
	((PlaneMesh)GetComponent(typeof(PlaneMesh))).renderer.material.mainTexture = m_VolumeTextures[((int)GlobalSettings.Volume)];

	//Music note initialisation
	vec3EmitPos = EmitPosition + gameObject.transform.position;
    // Notes start on the line of MaxDisplacement within plus or minus its length, e.g. (2,0,0)
    // gives an x offset from -2 to 2.
    float maxDisplacement = MaxDisplacement.magnitude;
    Vector3 direction=MaxDisplacement.normalized;
    
    //Change the volume settings
    GlobalSettings.volumeChangedEvent+=VolumeEvent;
   
    // The pool is created once with NumberOfNotes notes and reused; notes are only ever switched
    // on and off after this.
    for(int i=0;i<NumberOfNotes;++i)
    {
        listParticles.Add(new MusicNoteParticles() {fSpeed = Random.Range(MinSpeed, MaxSpeed), ParticleObject = Instantiate(PartcleCopy, vec3EmitPos + direction * Random.Range(-maxDisplacement, maxDisplacement), Quaternion.identity) as GameObject});
        listParticles[i].planeMeshRef=listParticles[i].ParticleObject.GetComponent<PlaneMesh>();
        listParticles[i].rendererRef=listParticles[i].ParticleObject.renderer;
        listParticles[i].transformRef=listParticles[i].ParticleObject.transform;
        listParticles[i].ParticleObject.active = false;
        // The integer Random.Range upper bound is exclusive, so any texture can be picked.
        listParticles[i].planeMeshRef.planeTexture=particleTextures[Random.Range(0,particleTextures.Length)];
    }
	}
	
	void OnDestroy()
	{
	    // Unsubscribes so the static event does not keep calling into a destroyed object.
	    GlobalSettings.volumeChangedEvent-=VolumeEvent;
	    for(int i=0;i<listParticles.Count;++i)
	    {
	        GameObject.Destroy(listParticles[i].ParticleObject);
	    }
	    
	    listParticles.Clear();
	}

	private void OnVolume(FrontEndItem item) {
		FrontEndButton feButton = (FrontEndButton)item;

        // Steps to the next volume setting and wraps to the first after the last one.
        GlobalSettings.Volume=(GlobalSettings.VolumeSetting)(((int)(GlobalSettings.Volume+1))%(int)GlobalSettings.VolumeSetting.NumSettings);
	    feButton.upMaterial.mainTexture=m_VolumeTextures[(int)GlobalSettings.Volume];
	    
        if(MusicMgr.getSingleton!=null)
        {
            MusicMgr.getSingleton.EnsurePlaying(MusicMgr.MusicModeEnum.Menu);
        }
	}
	
	void OnDisable()
	{
	    // Returns every note to the pool, so re-enabling starts with no notes showing.
	    DisableParticles();
	}

    void VolumeEvent(GlobalSettings.VolumeSetting eVolume)
    {
    }
	
	void DisableParticles()
	{
		for(int i = 0; i < listParticles.Count; ++i)
		{
		    float maxDisplacement = MaxDisplacement.magnitude;
		    Vector3 direction=MaxDisplacement.normalized;
		    
            listParticles[i].fAliveTime = 0.0f;
		    listParticles[i].fSpeed = Random.Range(MinSpeed, MaxSpeed);
		    
            if(listParticles[i].ParticleObject!=null)
            {
                    listParticles[i].transformRef.position=vec3EmitPos + direction * Random.Range(-maxDisplacement, maxDisplacement);
                    listParticles[i].planeMeshRef.planeTexture=particleTextures[Random.Range(0,particleTextures.Length)];
                    listParticles[i].ParticleObject.active = false;
            }
		}
	}

	// Update is called once per frame
	void Update () {
	//Emit music notes
	if (GlobalSettings.Volume != GlobalSettings.VolumeSetting.Off) {
		fTimer+=Time.deltaTime;
		//To create a uniforms wave of music notes, the system will emit a note every x amount of seconds

		if (fTimer >= EmitTime) {
			// Notes are emitted round-robin; if the next slot is still alive the timer keeps
			// running and emission waits for it. NumberOfNotes must be at least one here.
			if (!listParticles[ParticleIndex].ParticleObject.active) {
				fTimer = 0.0f;
				listParticles[ParticleIndex].ParticleObject.active = true;
				if(++ParticleIndex >= NumberOfNotes)
					ParticleIndex = 0;
			}
		}
	
		}

      // Notes already alive keep rising and fading even with volume Off; only new emission stops.
      float maxDisplacement = MaxDisplacement.magnitude;
      Vector3 direction=MaxDisplacement.normalized;
	    
        //Update the particle within the list
		for (int i = 0; i < listParticles.Count; ++i) {
		//Only update the notes that are active
		if (listParticles[i].ParticleObject.active) {
			// A note older than MusicNoteDeathTime goes back to the pool with a new speed,
			// position and texture.
			if(listParticles[i].fAliveTime >= MusicNoteDeathTime) {
			//Reset the values
			listParticles[i].fAliveTime = 0.0f;
			listParticles[i].fSpeed = Random.Range(MinSpeed, MaxSpeed);
			listParticles[i].transformRef.position=vec3EmitPos + direction * Random.Range(-maxDisplacement, maxDisplacement);
		    listParticles[i].planeMeshRef.planeTexture=particleTextures[Random.Range(0,particleTextures.Length)];
			listParticles[i].ParticleObject.active = false;

			} else {
			//Make the note rise and fade slowly at the same time
			    listParticles[i].rendererRef.material.color=new Color(1.0f,1.0f,1.0f,1.0f-listParticles[i].fAliveTime/MusicNoteDeathTime);
				listParticles[i].fAliveTime += Time.deltaTime;
				// Direction was normalized in Start, so fSpeed is in units per second.
				listParticles[i].transformRef.position += Direction * listParticles[i].fSpeed * Time.deltaTime;
			}
			} 
		
		}
	}
}
