using UnityEngine;

public class TestResolutionChange : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Start runs before the first Update, so disabling here means Update and UpdateResolution
		// never run.
		this.enabled = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		UpdateResolution();
	}
	
	private	void	UpdateResolution()
	{
	}
	
	private	void	InitResolution()
	{
	}
};
