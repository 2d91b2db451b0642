using UnityEngine;

/// <summary>
/// Moves the player car by setting its transform directly. Speed follows input, z advances, and x
/// stays within ±maxPos. The chassis and wheels tilt for looks, and distance and stats are reported
/// every fixed step.
/// </summary>
public class PlayerCar: MonoBehaviour 
{
	public float tier;						//car tier, needed to calculate the glass for the success of the mission...

	#region speed
	public float speed;						//current speed forward
	public float carSpeedHor;				//horizontal speed
	public float maxPos;					//maximum position in the left or right lane
	public float speedUp;					//acceleration
	public float carBraking;				//braking force
	public float veryLowSpeed;				//very low speed, even if the car is not moving
	public float maxSpeed;					//maximum speed
	#endregion

	#region Transform parts of the car	
	public Transform wheelsTransform;		//pseudo wheels	
	public Transform FL_Wheel;				//pseudo wheel front left
	public Transform FR_Wheel;				//pseudo wheel front right
	public Transform steeringWheel;			//car steering wheel
	public Transform driverPos;				//driver position of the camera
	public Transform chassis;				//chassis, it is a model for movement while driving and at turns
	#endregion

	#region Stuff
	float horizontalLean;					//chassis lean horizontaly  
	float verticalLean;						//chassis lean vericaly
	float turnLean;							//chassis tilt when turning
	float verticalLeanRate;					//speed of tilt model vertically
	float horizontalLeanRate;				//speed of tilt model horizontally
	float turnLeanRate;						//chassis model speed when turning				
	float turnLeanFrontWheel;				//tilt of the front wheels when turning 
	Transform m_transform;					//car Transform	
	int direction;							//-1 - reverse | 1 - forward								
	public float startZPosition;			//start Z position of the car	
	bool crashed;							//flag looks crashed or not

	public float chassisVerticalLean = 6f;	//tilt chassis vertically factor
	public float chassisHorizontalLean = 3f;//tilt chassis horizontally factor
	public float chassisTurnLean = 21f;		//tilt chassis when turning factor
	public float steeringWheelLean = 7f;	//steering wheel tilt speed
	#endregion

	InputController inputCtrl;
	GameController gameCtrl;
	Stats stats;
	
	#region start
	void Start()
	{
		// Requires an object tagged MAIN with InputController and GameController, and a MainCamera
		// with EVP.VehicleCameraController.
		GameObject main = GameObject.FindGameObjectWithTag("MAIN");
		inputCtrl = main.GetComponent<InputController>();
		gameCtrl = main.GetComponent<GameController>();
		stats = FindObjectOfType<Stats>();
		
		bool reversed = gameCtrl.trackReversed;
		// A reversed track gives -1, which moves the car toward negative z and spins the wheels
		// the other way.
		direction = reversed == true ? -1 : 1;

		m_transform = transform;
		EVP.VehicleCameraController evp = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<EVP.VehicleCameraController>();
		evp.target = m_transform;
		evp.targetFixedPosition = driverPos;

		// Distance is measured from this z, so it must be read before the car moves.
		startZPosition = m_transform.position.z;
	}
	#endregion

	#region main
	void Update()
	{
		Controls();
	}
	
	/// <summary>
	/// In FixedUpdate, Time.deltaTime returns the fixed step, so the chassis and wheel smoothing
	/// run per physics step.
	/// </summary>
	void FixedUpdate()
	{
		if(chassis)
		{
			Chassis();	
		}	
		
		Wheels();
		SteeringWheel();

		this.Stats();
	}
	#endregion
	
	#region controls get values from input controller
	void Controls()
	{
		Vector3 position = m_transform.position;
		
		float hor = inputCtrl.SteerValue;
		float acc = inputCtrl.AccelValue;
		float brk = inputCtrl.BrakeValue;
		float delta = Time.deltaTime;
		
		//changes in speed depending on the pressing the accelerator, brake or absence of pressure
		if(acc > 0.1f)
		{
			if(speed < maxSpeed)
			{
				speed += delta * speedUp;
			}
		}
		else if(speed > veryLowSpeed)
		{
			// Coasting without the accelerator loses 0.2 speed per second.
			speed -= delta * 0.2f;
		}
		
		if(brk < -0.1f && speed > veryLowSpeed)
		{
			speed -= delta * carBraking;
		}
		
		// Speed is never below veryLowSpeed, so the car always keeps moving, and never above
		// maxSpeed.
		speed = Mathf.Clamp(speed, veryLowSpeed, maxSpeed);
		
		//move the car forward, depending on its speed
		position += Vector3.forward * (direction * speed * delta);
		
		//horizontal movement, depending on the steering
		position.x -= hor * carSpeedHor * delta;
		position.x = Mathf.Clamp(position.x, -maxPos, maxPos);
		
		//slope of the chassis of the car vertically, depending on acceleration/deceleration
		if(acc > 0.1f)
		{
			verticalLeanRate += delta;
		}
		else if(brk < -0.1f && speed > veryLowSpeed)
		{
			verticalLeanRate -= delta;
		}
		else
		{
			verticalLeanRate = 0;
		}
		
		verticalLeanRate = Mathf.Clamp(verticalLeanRate, -1f, 1f);
		
		//skew case chassis horizontally and turning, depending on which way you randomly
		if(hor > 0.1f && position.x != -maxPos)
		{
			horizontalLeanRate += delta;
			turnLeanRate += delta * 5;
		}
		else if(hor < -0.1f && position.x != maxPos)
		{
			horizontalLeanRate -= delta;
			turnLeanRate -= delta * 5;
		}
		else
		{
			horizontalLeanRate = 0;
			
			// With no steer, turn lean eases back to zero at 10 per second and stops at zero.
			if(turnLeanRate > 0)
			{
				turnLeanRate -= delta * 10;
				turnLeanRate = turnLeanRate < 0 ? 0 : turnLeanRate;
			}
			else if(turnLeanRate < 0)
			{
				turnLeanRate += delta * 10;
				turnLeanRate = turnLeanRate > 0 ? 0 : turnLeanRate;
			}
		}
		
		horizontalLeanRate = Mathf.Clamp(horizontalLeanRate, -1f, 1f);
		turnLeanRate = Mathf.Clamp(turnLeanRate, -1f, 1f);
		
		//update position
		m_transform.position = position;
	}
	#endregion
	
	#region chassis rotation
	void Chassis()
	{
		float delta = Time.deltaTime;
	
		//depending on the speed we carry the chassis in different directions
		verticalLean = Mathf.Clamp(Mathf.Lerp(verticalLean, verticalLeanRate * chassisVerticalLean, delta * 5f), -3f, 3f);
		horizontalLean = Mathf.Clamp(Mathf.Lerp(horizontalLean, horizontalLeanRate * chassisHorizontalLean, delta * 5f), -5f, 5f);
		turnLean = Mathf.Clamp(Mathf.Lerp(turnLean, turnLeanRate * chassisTurnLean, delta * 5f), -5f, 5f);
		
		//Quaternion to 360
		Quaternion rotation = Quaternion.Euler(verticalLean, turnLean, horizontalLean);

		chassis.localRotation = rotation;
	}
	#endregion

	#region wheels rotation
	void Wheels()
	{
		Quaternion rotation = Quaternion.Euler(wheelsTransform.localEulerAngles.x, turnLean, wheelsTransform.localEulerAngles.z);
		wheelsTransform.localRotation = rotation;
		
		//front wheels - slope
		turnLeanFrontWheel = Mathf.Clamp(Mathf.Lerp(turnLeanFrontWheel, turnLeanRate * steeringWheelLean, Time.deltaTime * 10f), -5f, 5f);
		
		//Quaternion to 360
		rotation = Quaternion.Euler(0, 0, -turnLeanFrontWheel * 10);
		
		// Multiplying the rotation by itself doubles the angle, e.g. a front-wheel lean of 2 turns
		// the steering wheel by -40 degrees.
		steeringWheel.localRotation = rotation * rotation;
		
		//rotation of all the wheels, depending on the speed
		float val = Time.deltaTime * speed;
		
		foreach(Transform wheel in wheelsTransform)
		{
			// Each child turns by speed times deltaTime degrees, signed by direction.
			wheel.RotateAround(-wheel.right, direction * val);
		}
	}
	#endregion
	
	#region steering wheel rotation
	void SteeringWheel()
	{
	}
	#endregion
	
	#region cityBuilder, trafficSpawner, stats
	void Stats()
	{
		// Converts m/s to km/h, e.g. 25 gives 90.
		float speedKmH = speed * 3.6f;
		// The absolute value keeps distance positive in both directions.
		float distance = Mathf.Abs(startZPosition - m_transform.position.z);
	
		//send distance in gameMode
		gameCtrl.Distance = distance;
		
		//show current distance and speed
		stats.distanceTxt.text = (distance * 0.001f).ToString("0.000");
		stats.speedTxt.text = (speed * 3.8f).ToString("0.");
	
		//calculate stats
		stats.CalcHighSpeed(speedKmH, tier);
		stats.CalcOpposingLane(speedKmH, m_transform.position.x);
		stats.CalcScores(speedKmH, tier);
	}
	#endregion

	#region collision with other Traffic Car or a fuel barrel
	void OnCollisionEnter(Collision other)
	{
		if(other.gameObject.tag == "TrafficCar" && !crashed)
		{
			// Disables the hit car's TrafficCar component. The game-over step is reached by method
			// name through SendMessage.
			other.gameObject.GetComponent<TrafficCar>().enabled = false;
			crashed = true;
			gameCtrl.SendMessage("PlayerLose", "Crashed");
		}
		else if(other.gameObject.tag == "Barrel")
		{
			FindObjectOfType<ArcadeMode>().GetFuel();
		}
	}
	#endregion
}
