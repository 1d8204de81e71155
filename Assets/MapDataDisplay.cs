/*
 * At Start, totals the score and stars for every level of one map location from saved progression.
 * It writes each total to a main text mesh and to its shadow mesh.
 */
using UnityEngine;

public class MapDataDisplay : MonoBehaviour {
    public Settings.Locations    MapLocation=Settings.Locations.Antarctic;
    
    public TextMesh              starMesh;
    public TextMesh              starShadowMesh;
    public TextMesh              scoreMesh;
    public TextMesh              scoreShadowMesh;
    

    int                         m_TotalScore=0;
    int                         m_TotalStars=0;
	
	private void Start()
	{
        int levelCount=Settings.gameLevelData.Groups[(int)MapLocation].Levels.Count;
        
        m_TotalScore=0;
        m_TotalStars=0;
        
        for(int i=0;i<levelCount;++i)
        {
            Progression.LevelProgress levelProgress=Settings.progressionData.getLevelProgress((int)MapLocation,i);
            m_TotalScore+=levelProgress.score;
            m_TotalStars+=levelProgress.stars;
        }
        
        // Each level allows three stars, so 5 levels with 7 stars earned read "7/15".
        string starText=m_TotalStars.ToString()+"/"+(levelCount*3).ToString();
        // The score is zero-padded to eight digits, so 1234 shows as 00001234 after the localized
        // label.
        string scoreText=LocalizationSystem.getSingleton.getLocalizedString("score",LocalizationSystem.LocalizedType.FRONTEND)+": "+m_TotalScore.ToString("00000000");

        starMesh.text=starText;
        starShadowMesh.text=starText;
        scoreMesh.text=scoreText;
        scoreShadowMesh.text=scoreText;
	}
}
