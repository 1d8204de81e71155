/*
 * Steps through per-day arrays of dialogue lines. Each SetText call appends one day, DayIndex
 * picks a day and rewinds to its first line, and ShouldShowNext, polled every frame, counts the
 * timer down and moves to the next line on a Fire1 press once the delay has passed.
 */
using System.Collections.Generic;
using UnityEngine;
public class BossDialogue
{
	private int m_DayIndex = 0;
	private int m_TextIndex = 0;
	private List<Day> m_Days = new List<Day>();

	private float m_fProgressionDelay;
	private float m_fTimer;

	private class Day
	{
		public string[] m_Text;
	};
	
	public void SetText(string[] text)
	{
		Day day = new Day();
		day.m_Text = text;
		m_Days.Add(day);
	}
	
	public void SetDelays(float fInitialDelay, float fProgressionDelay)
	{
		m_fTimer = fInitialDelay;
		m_fProgressionDelay = fProgressionDelay;
	}
	
	public int DayIndex
	{
		get { return m_DayIndex; }
		set
		{
			m_DayIndex = value;
        	m_TextIndex = 0;
		}
	}

	public int TextIndex
	{
		get { return m_TextIndex; }
	}

	public string Text
	{
		get { return m_Days[m_DayIndex].m_Text[m_TextIndex]; }
	}

	public bool IsComplete
	{
		// Becomes true once Next has moved past the last line, and from then on reading Text would
		// index past the array.
		get { return (m_TextIndex >= m_Days[m_DayIndex].m_Text.Length); }
	}


	public void Next()
	{
		m_TextIndex++;
		m_fTimer = m_fProgressionDelay;
	}

	public bool ShouldShowNext()
    {
		if (m_fTimer >= 0.0f)
			m_fTimer -= Time.deltaTime;
		
        if (m_fTimer < 0.0f && Input.GetButtonDown("Fire1"))
        {
            Next();
            return true;
        }

        return false;
    }
}
