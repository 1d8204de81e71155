/*
 * Scrolls a row of pages sideways with one offset, m_fPageOffset, where page i sits at i times the
 * page width and the parent is shifted left by the offset. This is a plain serializable class, so
 * its owner drives it: InitPages first, then UpdateDragging (and UpdateNextPrevPageArrows) every
 * frame, and LeavingPages when done. Dragging with Fire1 moves the offset directly; on release it
 * snaps to the nearest page, or to a neighbour if dragged past a third of a page, and animates
 * there. A static bit mask shared by all instances records which ones have disabled front-end
 * panel input, which is enabled only while no bit is set.
 */
using UnityEngine;

[System.Serializable]
public class SwipeablePages
{
	/// <summary>
	/// Its local x is set to minus the offset, and InstantiatePages uses its first child as the
	/// page template.
	/// </summary>
	public	Transform	m_PagesParent = null;
	/// <summary>
	/// World distance between pages and the divisor for every page-index calculation, so it must
	/// not be zero.
	/// </summary>
	public	float		m_fPageWidth;
	/// <summary>
	/// Used as the page list only when InstantiatePages has not already built one.
	/// </summary>
	public	GameObject[] m_PageRefs;
	public	bool		m_bHidePages = true;
	
	public	Camera		m_Camera = null;
	
	/// <summary>
	/// Each second the animation covers this ratio times the remaining distance, but never less
	/// than m_MoveSpeedMin units; for example 100 units left gives 650 units per second.
	/// </summary>
	public	float		m_MoveSpeedRatio = 6.5f;
	public	float		m_MoveSpeedMin = 500.0f;
	
	/// <summary>
	/// Pressing inside one of these boxes does not start a drag.
	/// </summary>
	public BoxCollider[]	m_NoDragOverButtonColliders;
	
	public	GameObject	m_NextPageArrow = null;
	public	GameObject	m_PrevPageArrow = null;

	public	int			NumPages { get { return m_Pages.Length; } }
	public	int			NearestPageIndex { get { return NearestPageIndexFromOffset( m_fPageOffset ); } }

	/// <summary>
	/// Null until InitPages or InstantiatePages fills it; most members index it, so one of those
	/// must run first.
	/// </summary>
	private	GameObject[] m_Pages;
	
	private	float		m_fPageOffset = 0.0f;

	private bool		m_bDragging = false;
	private	Vector3		m_vDragStart;
	private int			m_DragStartPageIndex;
	private float		m_fPageOffsetStart;
	
	private bool		m_bMoveToOffsetTarget = false;
	private	float		m_fPageOffsetTarget;
    
    private	float		m_fInitTime;
    private int			m_FramesSinceInit;

	/// <summary>
	/// Bits already handed to instances; shared by all instances, at most 32.
	/// </summary>
	private static uint		m_InputEnableFlagsUsed = 0u;
	private uint			m_InputEnableFlag = 0u;
	/// <summary>
	/// Bits of the instances currently holding panel input disabled.
	/// </summary>
	private static uint		m_InputEnableFlags = 0u;
	
	private bool		m_bReenablePanelManagerInput = false;
	private	float		m_fReenablePanelManagerInputTimer = 0.0f;
	
	/// <summary>
	/// The offset is clamped, so a start index past the end lands on the last page.
	/// </summary>
	public	void InitPages( int startPageIndex )
	{
		if ( m_Pages == null )
		{
			// use pre-set pages
			m_Pages = m_PageRefs;
		}
		
        m_bDragging = false;
		m_bMoveToOffsetTarget = false;
		
		SetPageOffset( startPageIndex * m_fPageWidth );
		
		m_bReenablePanelManagerInput = false;
		
        m_fInitTime = Time.realtimeSinceStartup;
        m_FramesSinceInit = 0;
		
		// Claims a bit only if this instance holds none, so a repeated InitPages does not use up a
		// second bit.
		InputEnableFlagAssign();
	}
	
	/// <summary>
	/// Return a reference to one of the page 'objects'
	/// </summary>
	public	GameObject GetPage( int pageIndex )
	{
		return m_Pages[ pageIndex ];
	}

	/// <summary>
	/// Force moving to specified page, don't animate
	/// </summary>
	public	void SetCurrentPage( int pageIndex )
	{
		// Out-of-range indices are ignored.
		if ( pageIndex >= 0  &&  pageIndex < m_Pages.Length )
		{
			m_bDragging = false;
			SetPageOffset( pageIndex * m_fPageWidth );
		}
	}

	/// <summary>
	/// Re-enables input for this instance and frees its bit for reuse; InitPages must run again
	/// before the next use.
	/// </summary>
	public	void LeavingPages()
	{
		InputEnableFlagRelease();
	}

	/// <summary>
	/// Move to the "prev" page (to the left).
	/// If the page isn't the 1st, animate towards it.
	/// </summary>
	public	void MoveToPrevPage()
	{
		CancelDragging();

		// On the first page this gives -1 and nothing moves.
		int prevPageIndex = NearestPageIndexFromOffset( m_fPageOffset ) - 1;
		if ( prevPageIndex >= 0 )
		{
			m_fPageOffsetStart	= m_fPageOffset;
			m_fPageOffsetTarget	= prevPageIndex * m_fPageWidth;
			m_bMoveToOffsetTarget	= true;
		}
	}

	/// <summary>
	/// Move to the "next" page (to the right).
	/// If the page isn't the last, animate towards it.
	/// </summary>
	public	void MoveToNextPage()
	{
		CancelDragging();
		
		int nextPageIndex = NearestPageIndexFromOffset( m_fPageOffset ) + 1;
		if ( nextPageIndex < m_Pages.Length )
		{
			m_fPageOffsetStart	= m_fPageOffset;
			m_fPageOffsetTarget	= nextPageIndex * m_fPageWidth;
			m_bMoveToOffsetTarget	= true;
		}
	}
	
	/// <summary>
	/// If the drag had disabled panel input, re-enabling is deferred by 0.2 s instead of done at
	/// once.
	/// </summary>
	private	void CancelDragging()
	{
		if ( m_bDragging )
		{
			m_bDragging = false;
			if ( HaveDisabledPanelManagerInput() )
			{
				m_bReenablePanelManagerInput = true;
				m_fReenablePanelManagerInputTimer = 0.2f;
			}
		}
	}
	
	public	void UpdateDragging()
	{
		float DeltaTime		= GetDeltaTime();
		
		bool bMouseButtonDown = Input.GetButton("Fire1");

		// The mouse is turned into world space so drag distances share units with the page width.
		Vector3 v3MousePosWS = m_Camera.ScreenToWorldPoint( Input.mousePosition );
		
		// slightly delay re-enabling input after a drag,
		// to stop small accidental drags blocking hit requests
		if ( m_bReenablePanelManagerInput )
		{
			m_fReenablePanelManagerInputTimer -= DeltaTime;
			// Also waits for any snap animation to finish before input comes back.
			if ( (m_fReenablePanelManagerInputTimer < 0.0f) && !m_bMoveToOffsetTarget )
			{
				EnablePanelManagerInput( true );
				m_bReenablePanelManagerInput = false;
			}
		}
		
		if ( ! m_bDragging )
		{
			// check not clicking on some button
			if ( bMouseButtonDown && !IsPositionOverButton( v3MousePosWS ) )
			{
				m_vDragStart = v3MousePosWS;
				m_fPageOffsetStart = m_fPageOffset;
				m_bDragging = true;
				m_bMoveToOffsetTarget = false;
				m_DragStartPageIndex = NearestPageIndexFromOffset( m_fPageOffset );
			}
		}
		else if ( bMouseButtonDown )
		{
			// Moving the mouse left makes this x positive, raising the offset towards later pages.
			Vector3 v3Drag = m_vDragStart - v3MousePosWS;
			// Drops z so the length test below only counts screen-plane movement.
			v3Drag.z = 0.0f;

			SetPageOffset( m_fPageOffsetStart + v3Drag.x );
			
			// Only a drag longer than 10 units (squared 100) blocks panel input, so a tiny wobble
			// still lets button taps through.
			if ( v3Drag.sqrMagnitude > 100.0f )
			{
				EnablePanelManagerInput( false );
			}
		}
		else
		{
			// Snap on release. With width 10, starting on page 1 (offset 10) and releasing at 14,
			// the nearest page is still 1 but 14 is past 13.3, so the target becomes page 2;
			// releasing at 12 stays on page 1.
			int pageIndex = NearestPageIndexFromOffset( m_fPageOffset );
			if ( pageIndex == m_DragStartPageIndex )
			{
				float fDragStartOffset = m_DragStartPageIndex * m_fPageWidth;
				if ( m_fPageOffset > (fDragStartOffset + 0.33f*m_fPageWidth) )
				{
					++pageIndex;
				}
				else if ( m_fPageOffset < (fDragStartOffset - 0.33f*m_fPageWidth) )
				{
					--pageIndex;
				}
			}
			pageIndex = Mathf.Clamp( pageIndex, 0, m_Pages.Length-1 );
			
			m_fPageOffsetTarget	= pageIndex * m_fPageWidth;
			m_bMoveToOffsetTarget	= true;
			
			m_bDragging = false;
			
			m_bReenablePanelManagerInput = true;
			m_fReenablePanelManagerInputTimer = 0.2f;
		}
		
		if ( m_bMoveToOffsetTarget )
		{
			// Example: target 20, offset 14, so diff is 6; 6 x 6.5 = 39 is below the 500 minimum,
			// so at 1/60 s the step is about 8.3, which is at least 6, so it lands on 20.
			float fOffsetDiff = m_fPageOffsetTarget - m_fPageOffset;
			float fOffsetDiffSign = (fOffsetDiff < 0.0f) ? -1.0f : 1.0f;
			fOffsetDiff *= fOffsetDiffSign;
			float fDistanceToMove = Mathf.Max( fOffsetDiff * m_MoveSpeedRatio, m_MoveSpeedMin ) * DeltaTime;
		
			if ( fDistanceToMove >= fOffsetDiff )
			{
				m_bMoveToOffsetTarget = false;
				SetPageOffset( m_fPageOffsetTarget );
			}
			else
			{
				fDistanceToMove *= fOffsetDiffSign;
				SetPageOffset( m_fPageOffset + fDistanceToMove );
			}
		}
	}
	
	/// <summary>
	/// Clamps the offset to [0, (pages-1) x width], moves the parent, and when hiding is on keeps
	/// only the visible pages active.
	/// </summary>
	private void SetPageOffset( float fOffset )
	{
		int numPages = m_Pages.Length;
		
		fOffset = Mathf.Clamp( fOffset, 0.0f, (numPages-1) * m_fPageWidth );
		m_fPageOffset = fOffset;
		
		Vector3 v3NewPosition = m_PagesParent.localPosition;
		v3NewPosition.x = -fOffset;
		m_PagesParent.localPosition = v3NewPosition;

		if ( m_bHidePages )
		{
			int page0, page1;
			// On a page boundary only that page is shown; otherwise the two it straddles, e.g.
			// width 10 and offset 14 show pages 1 and 2.
			if ( (fOffset % m_fPageWidth) < 0.001f )
			{
				page0 = NearestPageIndexFromOffset( fOffset );
				page1 = page0;
			}
			else
			{
				page0 = PageIndexFromOffset( fOffset );
				page1 = page0 + 1;
			}
		
			for ( int i = 0; i < numPages; ++i )
			{
				bool bActive = ((i == page0) || (i == page1));
				
				GameObject page = m_Pages[ i ];
				// Toggles only on change to avoid a recursive activation call on every page each
				// frame.
				if ( bActive != page.active )
				{
					page.SetActiveRecursively( bActive );
				}
			}
		}
	}
	
	private int NearestPageIndexFromOffset( float fPageOffset )
	{
		// Rounds to the nearest page: with width 10, offset 14 gives 1.9, so 1, and offset 15
		// gives 2.
		int pageIndex = (int)((fPageOffset + m_fPageWidth * 0.5f) / m_fPageWidth);
		return Mathf.Clamp( pageIndex, 0, m_Pages.Length-1 );
	}
	
	private int PageIndexFromOffset( float fPageOffset )
	{
		// Truncates instead, giving the page at or left of the offset.
		int pageIndex = (int)(fPageOffset / m_fPageWidth);
		return Mathf.Clamp( pageIndex, 0, m_Pages.Length-1 );
	}
	
	/// <summary>
	/// Places the first child at zero and clones it at width spacing to make totalNumPages pages;
	/// with one page or fewer nothing changes. InitPages then keeps these instead of m_PageRefs.
	/// </summary>
	public	void InstantiatePages( int totalNumPages )
	{
		int numPages = totalNumPages;
		
		GameObject page = m_PagesParent.GetChild(0).gameObject;
		if ( (page != null) && (numPages > 1) )
		{
			Vector3 pagePosition = Vector3.zero;
			
			m_Pages = new GameObject[ numPages ];
			m_Pages[ 0 ] = page;
			m_Pages[ 0 ].transform.localPosition = pagePosition;
			
			for ( int pageIndex = 1; pageIndex < numPages; ++pageIndex )
			{
				pagePosition.x += m_fPageWidth;
				GameObject clone = (GameObject)GameObject.Instantiate( page );
				clone.transform.parent = m_PagesParent;
				clone.transform.localPosition = pagePosition;
				m_Pages[ pageIndex ] = clone;
			}
		}
	}
	
	//-----------------------------
	// prevent dragging when holding down the pause/skip button
	private bool IsPositionOverButton( Vector3 vPos )
	{
		int numButtons = m_NoDragOverButtonColliders.Length;
		for ( int i = 0; i < numButtons; ++i )
		{
			BoxCollider button = m_NoDragOverButtonColliders[ i ];
			// Tests x and y against half the collider size around its transform position;
			// rotation, scale and collider centre are not used.
			Vector3 buttonSize = button.size * 0.5f;
			Vector3 buttonPosition = button.transform.position;
			if ( (vPos.x > (buttonPosition.x - buttonSize.x)) && (vPos.x < (buttonPosition.x + buttonSize.x)) 
			  && (vPos.y > (buttonPosition.y - buttonSize.y)) && (vPos.y < (buttonPosition.y + buttonSize.y)) )
			{
				return true;
			}
		}
		return false;
	}

	public	void UpdateNextPrevPageArrows()
	{
		if ( (m_PrevPageArrow != null) && (m_NextPageArrow != null) )
		{
			// Same rounding as NearestPageIndexFromOffset without the clamp; arrows are touched
			// only if both are assigned.
			int pageIndex = (int)((m_fPageOffset + m_fPageWidth * 0.5f) / m_fPageWidth);
			bool bDisplayPrevArrow = (pageIndex > 0);
			bool bDisplayNextArrow = (pageIndex < m_Pages.Length-1);
			
			if ( bDisplayPrevArrow != m_PrevPageArrow.active )
			{
				m_PrevPageArrow.SetActiveRecursively( bDisplayPrevArrow );
			}
			
			if ( bDisplayNextArrow != m_NextPageArrow.active )
			{
				m_NextPageArrow.SetActiveRecursively( bDisplayNextArrow );
			}
		}
	}
	
	//---------------------------
	// keep track of whether multiple widgets disabling panel manager input
	// E.G. you may disable it if the player is dragging, multiple widgets may be doing this
	// so when the player finishes dragging, it will be reenabled
	
	private void InputEnableFlagAssign()
	{
		// Takes the lowest free bit in the shared mask; if all 32 are taken it logs an error and
		// the flag stays zero, so this instance never blocks input.
		if ( m_InputEnableFlag == 0u )
		{
			// assign a unique bit to this object
			int bitIndex = 0;
			while ( (bitIndex < 0x20) && ((m_InputEnableFlagsUsed & (1 << bitIndex)) != 0) )
			{
				++bitIndex;
			}
			
			if ( bitIndex < 0x20 )
			{
				m_InputEnableFlagsUsed |= (uint)( 1 << (bitIndex & 31) );
				m_InputEnableFlag = (uint)( 1 << bitIndex );
			}
			else
			{
				Debug.LogError(">32 swipeable pages");
			}
		}
	}
	
	private void InputEnableFlagRelease()
	{
		EnablePanelManagerInput( true );
		
		m_InputEnableFlagsUsed &= ~m_InputEnableFlag;
		m_InputEnableFlag = 0u;
	}

	private bool HaveDisabledPanelManagerInput()
	{
		// True only while this instance's bit is set in the shared disabled mask.
		return ((m_InputEnableFlags & m_InputEnableFlag) != 0u);
	}
	
	private void EnablePanelManagerInput( bool bEnable )
	{
		// Clears its own bit, then sets it when disabling. If two instances disable input (mask
		// 0b11) and one re-enables, the mask is 0b10 and input stays off.
		m_InputEnableFlags &= ~m_InputEnableFlag;
		m_InputEnableFlags |= (uint)(bEnable ? 0 : m_InputEnableFlag);
		FrontEndPanelManager.EnableInput = (m_InputEnableFlags == 0u);
	}
	
	/// <summary>
	/// Workaround for deltatime = 0 on first frame!
	/// Pretend running at 30fps.
	/// </summary>
	private float GetDeltaTime()
	{
		// The frame counter rises on every call, so this must run once per UpdateDragging for the
		// average to hold.
		float DeltaTime = Time.deltaTime;
		
		if ( DeltaTime < 0.001f )
		{
			// assume 30 fps
			DeltaTime = 1.0f / 30.0f;
			
			if ( m_FramesSinceInit > 0 )
			{
				// try to work out actual avg frame rate since creation..
				float fTimeSinceInit = Time.realtimeSinceStartup - m_fInitTime;
				// After at least 0.01 s, the fallback uses real time since init divided by frames
				// counted.
				if ( fTimeSinceInit > 0.01f )
				{
					DeltaTime = fTimeSinceInit / m_FramesSinceInit;
				}
			}
		}
		
		++m_FramesSinceInit;
		
		return DeltaTime;
	}
}
