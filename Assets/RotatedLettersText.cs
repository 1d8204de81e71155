using UnityEngine;

public class RotatedLettersText : MonoBehaviour {
	//Object for each letter
	public GameObject m_LetterRoot;
	public string m_TextID;
    public float m_fRadius;
    public float m_fExtraSpacing;
    	    
	// Use this for initialization
	void Start () {
		string strText = LocalizationSystem.getSingleton.getLocalizedString(m_TextID, LocalizationSystem.LocalizedType.FRONTEND);
		int numLetters = strText.Length;
		
		GameObject []letterRoot = new GameObject[numLetters];
		float []fLetterSize = new float[numLetters];
		float fTotalWidth = 0.0f;
		
		Transform parentTransform=transform;
		for (int i = 0; i < numLetters; ++i) {
			// The last letter reuses the template itself, so exactly one object per letter
			// remains. The text needs at least one letter, because fLetterSize[0] is read below.
			GameObject newObject=(i<numLetters-1)?(GameObject)Instantiate(m_LetterRoot):m_LetterRoot;
			letterRoot[i]=newObject;
			
			newObject.transform.parent=parentTransform;
			newObject.transform.localPosition=Vector3.zero;

			string strLetter = string.Empty;
			strLetter += strText[i];
			
			TextMesh []texts=newObject.GetComponentsInChildren<TextMesh>();
			foreach(TextMesh text in texts) {
			    text.text=strLetter;	// set the text
			    text.renderer.enabled = true;	// make it visible
			}
			
			// work out the size of the first letter
			float bbWidth=texts[0].renderer.bounds.size.x+m_fExtraSpacing;
			fLetterSize[i] = bbWidth;
			fTotalWidth += bbWidth;
		}
		
		// Calculate the circumference
		float fCircumference = m_fRadius * Mathf.PI * 2.0f;
		// This centres the word on the top of the circle: half the arc of the whole word, less
		// half the first letter. For example, with radius 10 the circumference is about 62.83; a
		// total width of 31.4 gives 90°, and a first letter of width 2 takes off about 5.7°, so
		// the start is about 84.3°.
		float fStartAngle = (fTotalWidth / fCircumference) * 360.0f * 0.5f;
		fStartAngle -= ((fLetterSize[0]) / fCircumference) * 360.0f  * 0.5f;
		
		// Set the default radius
		for (int i = 0; i < numLetters; ++i) {
			
			GameObject newObject = letterRoot[i];
			Transform newTransform = newObject.transform;
			
			// move the text away from the root;
			Transform newChildTransform = newTransform.GetChild(0);
			// The child is offset up by the radius, so rotating the root swings the letter round
			// the circle.
			newChildTransform.localPosition = new Vector3(0.0f, m_fRadius, 0.0f);
			
			// set the rotation in z
			Quaternion rotationQuat=Quaternion.identity;
			rotationQuat.eulerAngles=new Vector3(0.0f, 0.0f, fStartAngle);
			newTransform.localRotation=rotationQuat;
			
			// find out how much to rotate
			if (i < numLetters - 1) { 
				float fThisAngle = (fLetterSize[i] / fCircumference) * 360.0f;
				float fNextAngle = (fLetterSize[i + 1] / fCircumference) * 360.0f;
				
				// Steps from this letter's centre to the next one's centre, which is half of each
				// letter's angle.
				fStartAngle -= (fThisAngle + fNextAngle) * 0.5f;
			}
		}
	}
}
