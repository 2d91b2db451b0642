using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Turns button flags or device tilt into steer, accelerate and brake values for PlayerCar. The
/// control type is read once in Awake.
/// </summary>
public class InputController: MonoBehaviour 
{
	ControlType typeControl;				//Type of control

	bool accelerate;						//flag press accelerate
	bool brake;								//flag press brake
	bool leftSteer;							//flag press left
	bool rightSteer;						//flag press right
	float brakeValue;						//braking power
	float steerValue;						//current angle of car turn
	float accelValue;						//Acceleration power

	//handle pressed buttons | EventTrigger on buttons | http://docs.unity3d.com/ScriptReference/EventSystems.EventTrigger.html
	public bool Accelerate 
	{ 
		set{accelerate = value;} 
	}
		
	public bool Brake 
	{ 
		set{brake = value;} 
	}
		
	public bool LeftSteer 
	{ 
		set{leftSteer = value;} 
	}
		
	public bool RightSteer 
	{ 
		set{rightSteer = value;} 
	}
	
	//returns current angle of car turn
	public float SteerValue
	{
		get
		{
			if(typeControl == ControlType.Accelerometer)
			{
				// Tilt is doubled and not clamped. Results under 0.07 are zeroed as a dead zone,
				// e.g. tilt 0.03 gives 0.06, which becomes 0.
				steerValue = Input.acceleration.x * 2f;
				
				if(Mathf.Abs(steerValue) < 0.07f)
				{
					steerValue = 0;
				}
			}
			else if(typeControl == ControlType.Buttons)
			{
				// Left wins if both are held. Buttons give only ±0.5.
				if(leftSteer)
				{
					steerValue = -0.5f;
				}
				else if(rightSteer)
				{
					steerValue = 0.5f;
				}
				else
				{
					steerValue = 0;
				}
			}

			return steerValue;
		}
	}
	
	//returns current brake power
	public float BrakeValue
	{
		get
		{
			// Brake is only -1 or 0 and accelerate only 1 or 0. PlayerCar tests them against ±0.1.
			brakeValue = brake == true ? -1f : 0f;
			brakeValue = Mathf.Clamp(brakeValue, -1f, 0f);
					
			return brakeValue;	
		}
	}
	
	//returns current Acceleration power
	public float AccelValue
	{
		get
		{
			accelValue = accelerate == true ? 1f : 0f;
			accelValue = Mathf.Clamp01(accelValue);
					
			return accelValue;
		}
	}

    //Get selected control type
    void Awake()
    {
        typeControl = (ControlType)PlayerPrefs.GetInt("ControlType", 0);
        // A stored value above Buttons resets to Accelerometer and is saved.
        if (typeControl > ControlType.Buttons)
        {
            typeControl = ControlType.Accelerometer;
            PlayerPrefs.SetInt("ControlType", (int)typeControl);
        }

        // A GUIController must exist in the scene.
        FindObjectOfType<GUIController>().typeControl = typeControl;
    }
}
