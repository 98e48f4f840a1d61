using UnityEngine;

namespace GarnoNo
{
    /// <summary>
    /// Jitters camTransform around the local position captured in OnEnable.
    /// </summary>
    public class Shake : MonoBehaviour {
 
	// Transform of the GameObject you want to shake
	public Transform camTransform;
		
	// Desired duration of the shake effect
	public float shakeDuration;

	// Total duration of the current shake, used for the dampen effect
	float shakeTime;
    
    /// <summary>
    /// When set, the shake amplitude falls linearly from shakeAmount to zero as the remaining
    /// duration runs out.
    /// </summary>
    public bool WillShakeDampen = false;

	// Indicates how much the shake will affect the game objects positions.
	public float shakeAmount = 0.7f;
	
	// A multiplier for how quickly the shake effect should stop. Set to 1 for a longer shake.
	public float decreaseFactor = 1.0f;
	
	// Uses unscaled time so the shake also runs while the TimeScale is frozen
	public bool IsUnscaled = true;

	/// <summary>
	/// While this component is enabled and not shaking, Update pins the transform to this value
	/// every frame. Any other movement of the transform is undone.
	/// </summary>
	Vector3 originalPos;

	void Awake()
	{
		// If the Transform component of the camera isn't set
		if (camTransform == null)
		{
			// Retrieve the Transform component of the camera
			camTransform = GetComponent(typeof(Transform)) as Transform;
		}
	}

	// This function is called by the game engine when the behaviour becomes enabled and active
	void OnEnable()
	{
		// Retrieve the position of the camera's Transform component
		originalPos = camTransform.localPosition;
	}

	// Update is called once per frame.
	void Update()
	{
		// Initialize shake effect. Change the condition based on your preference.
		if (Input.GetKeyDown(KeyCode.U))
		{
			// Test key: U starts a 3 second shake.
			StartShake(3);
		}

		// This if-block triggers the camera shake effect for every frame that shakeDuration is set
		if (shakeDuration > 0)
		{
			// Starts with the full shake amount, meaning no dampen effect yet
			float dampenedShakeAmount = shakeAmount;
			
			// If WillShakeDampen is set, the shake amount fades out over the duration
			if (WillShakeDampen)
			{
				// Calculate the percentage of shake until it's over, its range 0..1 - this will be used to fade out the shake when the effect duration ends
				float percentOfShake = shakeDuration / shakeTime;
				
				// Lerping will make the dampenedShakeAmount fade out continuously throughout the shakeDuration
				dampenedShakeAmount = Mathf.Lerp(0, shakeAmount, percentOfShake);
			}
			
			// The camTransform position equals original position plus a random vector of ranges (-1,1) times shake amount
			camTransform.localPosition = originalPos + UnityEngine.Random.insideUnitSphere * dampenedShakeAmount;
			
			// The shakeDuration decreases when certain time has passed, allowing the effect to start and end with determined duration
			shakeDuration -= (!IsUnscaled ? Time.deltaTime : Time.unscaledDeltaTime) * decreaseFactor;
		}
		else
		{
			// Reset back to 0
			shakeDuration = 0f;
			
			// And revert back to the original position
			camTransform.localPosition = originalPos;
		}
	}

	/// <summary>
	/// shakeTime keeps the full duration as the divisor for the dampen fade. Example: StartShake(2)
	/// with decreaseFactor 2 ends after 1 second.
	/// </summary>
	public void StartShake(float duration)
	{
		shakeTime = duration;
		shakeDuration = shakeTime;
	}
    }
}
