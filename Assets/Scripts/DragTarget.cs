/*
 * Moves its object along the axes allowed by `horizontal` and `vertical`, with positions fed in by
 * updatePos, and keeps it inside the min/max box. Each updatePos call also records a velocity and
 * sets bDragged, so the next Update skips coasting. On frames without a drag, Update glides the
 * object, slows x so it stops on a multiple of stepX, and decays y by `decel` per second. Once
 * nearly still, it eases onto the grid. Update then resets bDragged and clamps the position.
 */
using UnityEngine;

public class DragTarget : MonoBehaviour
{
	public bool horizontal = true;
	public bool vertical = false;
	public float minX = -100;
	public float maxX = 100;
	public float minY = -100;
	public float maxY = 100;
	public float stepX = 15;
	public float stepY = 0;
	public float autoadjust = 10;
	public float decel = 200;

	Vector3 velocity = new Vector3(0, 0, 0);
	bool bDragged;

	// Use this for initialization
	void Start ()
	{		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (bDragged == false)
		{
			gameObject.transform.position += velocity * Time.deltaTime;
			
			// Worked example: velocity.x = 100, decel = 200, x = 0, stepX = 15 gives time 0.5 and
			// natural stopping distance 25. That rounds to a stop at 30, so time becomes 0.6 and
			// accel about 166.7 per second.
			float time = Mathf.Abs(velocity.x / decel);
			
			if (time > 0)
			{
				float stopping = (time * velocity.x) * 0.5f;
								
				float dest = gameObject.transform.position.x + stopping;
				
				dest /= stepX;
				
				// The int cast truncates toward zero, so adding ±0.5 first rounds half away from
				// zero to the nearest step.
				if (dest < 0) { dest -= 0.5f; } else { dest += 0.5f; }
				
				dest = (int)dest * stepX;				
				
				stopping = dest - gameObject.transform.position.x;
				
				// If the snapped stop lies behind the direction of travel, or exactly here, x
				// motion ends at once.
				if ((stopping * velocity.x) > 0)
				{			
					time = (stopping * 2) / velocity.x;
					float accel = velocity.x / time;
					
					velocity.x -= accel * Time.deltaTime;
				}
				else
				{
					velocity.x = 0;
				}
			}
			
			// The clamp takes at most decel*deltaTime off y and never carries it past zero.
			velocity.y -= Mathf.Clamp(velocity.y, -decel * Time.deltaTime, decel * Time.deltaTime);
			
			// Snapping starts only below a speed of 0.1 units per second.
			if (velocity.sqrMagnitude <= (0.01f))
			{
				autoAdjust();
			}
		}

		bDragged = false;
		
		clampPosition();
	}
	
	public void setVelocity(Vector3 vel) {
		if (Time.deltaTime > 0)
		{
			// Turns a per-frame delta into units per second. When deltaTime is 0 the previous
			// velocity is kept.
			velocity = vel / Time.deltaTime;
		}
	}
	
	public void updatePos(Vector3 delta)
	{
		if (!horizontal)
		{
			delta.x = 0;
		}
		
		if (!vertical) {
			delta.y = 0;
		}
		
		delta.z = 0;
		
		gameObject.transform.position += delta;
		setVelocity(delta);
		bDragged = true;		
	}
	
	void autoAdjust()
	{
		Vector3 delta = gameObject.transform.position;
		
		if (horizontal)
		{
			float xPos = gameObject.transform.position.x / stepX;
			
			if (xPos < 0) { xPos -= 0.5f; } else { xPos += 0.5f; };

			xPos = ((int)xPos) * stepX;
			
			xPos -= delta.x;
			
			// The snap moves at most `autoadjust` units per second toward the nearest step.
			xPos = Mathf.Clamp(xPos, -autoadjust * Time.deltaTime, autoadjust * Time.deltaTime);
			
			delta.x += xPos;
		}
		
		if (vertical)
		{
			float yPos = gameObject.transform.position.y / stepY;
			
			if (yPos < 0) { yPos -= 0.5f; } else { yPos += 0.5f; }
			
			yPos = (int)yPos * stepY;

			yPos -= delta.y;
			
			yPos = Mathf.Clamp(yPos, -autoadjust * Time.deltaTime, autoadjust * Time.deltaTime);
			
			delta.y += yPos;
		}
				
		gameObject.transform.position = delta;
	}
	
	void clampPosition() {
		Vector3 position = gameObject.transform.position;
		
		// Hitting a bound also zeroes velocity on that axis, so coasting doesn't push against the
		// edge.
		if (position.x < minX)
		{
			position.x = minX;
			velocity.x = 0;
		}

		if (position.x > maxX)
		{
			position.x = maxX;
			velocity.x = 0;
		}

		if (position.y < minY)
		{
			position.y = minY;
			velocity.y = 0;
		}

		if (position.y > maxY)
		{
			position.y = maxY;
			velocity.y = 0;
		}
		
		gameObject.transform.position = position;
	}

}
