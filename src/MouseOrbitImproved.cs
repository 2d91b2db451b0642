/*
 * Orbits the camera around target, spinning it on its own until the user drags with one finger or
 * pinches with two. After that it stays under manual control for delay seconds. Every frame the
 * yaw x and pitch y form a rotation, and the camera is placed distance units behind target along
 * it.
 */
using UnityEngine;

public class MouseOrbitImproved : MonoBehaviour
{
	public bool useTouch = false;
	
	public Transform target;
	public float distance = 1.5f;

	public int cameraSpeed = 5;

	public float xSpeed = 175;
	public float ySpeed = 75;
	public float pinchSpeed;

	public int yMinLimit = 10;
	public int yMaxLimit = 80;
	public float minDistance = 0.5f;
	public float maxDistance = 1.5f;

	private float lastDist;
	private float curDist;
	
	public int yStart;

	float x = 0.0f;
	float y = 0.0f;

	Touch touch;

	bool isManualRotate;
	float delay = 5;
	float startTime;
	float endTime;

	Camera cam;
	Transform m_Transform;

	void Awake()
	{
		cam = GetComponent<Camera>();
		m_Transform = transform;
	}

	void Start () 
	{
		Vector3 euler = transform.eulerAngles;
		x = euler.y;
		y = euler.x;

		if (GetComponent<Rigidbody>())
		{
			GetComponent<Rigidbody>().freezeRotation = true;
		}
	}
	
	void Update ()
	{
		if(!target) return;
		if(!cam) return;

		if(!isManualRotate)
		{
			// The automatic spin runs at a tenth of xSpeed, so 175 gives 17.5 degrees per second.
			x += xSpeed * 0.1f * Time.deltaTime;
		}
		else
		{
			// startTime counts up from the last touch toward endTime, which gives about 5 seconds
			// of manual control.
			startTime += Time.deltaTime;
			
			if(startTime > endTime)
			{
				isManualRotate = false;
			}
		}

		if(useTouch)
		{
			if(Input.touchCount == 1)
			{
				if(Input.GetTouch(0).phase==TouchPhase.Moved) 
				{
					touch = Input.GetTouch(0);
					x += touch.deltaPosition.x * xSpeed * 0.02f;
					y -= touch.deltaPosition.y * ySpeed * 0.02f;
					
					ManualRotate();
				}
			}
		}

		if(useTouch)
		{
			if(Input.touchCount > 1)
			{
				if(Input.GetTouch(0).phase==TouchPhase.Moved || Input.GetTouch(1).phase==TouchPhase.Moved)  
				{
					Touch touch1 = Input.GetTouch(0);
					Touch touch2 = Input.GetTouch(1);

					curDist = Vector2.Distance(touch1.position, touch2.position);
					// Fingers moving apart increase distance and fingers moving together decrease
					// it, and the result is clamped to minDistance and maxDistance.
					if (curDist > lastDist)
					{
						distance += Vector2.Distance(touch1.deltaPosition, touch2.deltaPosition) * pinchSpeed * 0.1f;
					}
					else 
					{
						distance -= Vector2.Distance(touch1.deltaPosition, touch2.deltaPosition) * pinchSpeed * 0.1f;
					}
					distance = Mathf.Clamp(distance, minDistance, maxDistance);
					lastDist = curDist;
					
					ManualRotate();
				}
			}
		}
		
		// Pitch is wrapped once by 360 and then clamped, so 95 becomes 80 with the default limits.
		y = ClampAngle(y, yMinLimit, yMaxLimit);
		Quaternion rotation = Quaternion.Euler(y, x, 0);

		// With distance 1.5 and no rotation, the camera sits 1.5 units behind target on the
		// negative z axis.
		Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
		Vector3 position = rotation * negDistance + target.position;
		
		m_Transform.rotation = rotation;
		m_Transform.position = position;
	}

	void ManualRotate()
	{
		isManualRotate = true;
		startTime = Time.timeSinceLevelLoad;
		endTime = Time.timeSinceLevelLoad + delay;
	}
	
	private static float ClampAngle(float angle, float min, float max) 
	{
		if (angle < -360f)
			angle += 360f;
		if (angle > 360f)
			angle -= 360f;

		return Mathf.Clamp(angle, min, max);
	}
}
