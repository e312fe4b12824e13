/*
 * Moves the held weapon around its starting local position on each physics step. Clamped mouse
 * motion pushes it aside, and while movement input is held, sine and cosine terms make it bob
 * faster as the player's speed rises. Nothing moves while the inventory is open.
 */
using UnityEngine;

public class WeaponBob : MonoBehaviour
{
	private float MovementX = 0;
	private float MovementY = 0;
	private float Horizontal = 0;
	private float Vertical = 0;

	public float MovementSpeed = 1;
	public float MovementAmount = 1;
	public float limitMin = -0.2f;
	public float limitMax = 0.2f;
	public float bobSpeed = 0.14f;

	private Vector3 newGunPosition;
	private Vector3 DefaultPosition;

	private Quaternion newGunRotation;
	private Quaternion DefaultRotation;

	private float m_Time = 0f;
	private float m_Time2 = 0f;
	private float sinx, cosx = 0f;
	private float _speed = 0f;
	private float pSpeed = 0f;
	
	GameObject player;
	
	void Start()
	{
		DefaultPosition = transform.localPosition;
		DefaultRotation = transform.localRotation;
		_speed = bobSpeed;
		player = GameObject.FindGameObjectWithTag("Player");
	}
	
	void FixedUpdate()
	{
		// Horizontal and Vertical hold the previous step's input, so the bob starts one fixed step
		// after movement begins.
		if(Vertical != 0 || Horizontal != 0){
			pSpeed = player.GetComponent<FirstPersonController>().speed;
			// For example, with bobSpeed 0.14 and player speed 5, m_Time grows by 0.14 + 5/50 =
			// 0.24 per step.
			m_Time = m_Time + bobSpeed + pSpeed / 50;
			m_Time2 = m_Time2 + _speed;
			if ( sinx > 0.25f){
				
				_speed *= -1;
			}
			if ( sinx < -0.25f){
				
				_speed *= -1;
			}
			sinx = Mathf.Sin ( m_Time2) * Time.deltaTime * 2;
			cosx = Mathf.Cos (m_Time) * Time.deltaTime * 2;
		}else{
			// With the default MovementSpeed of 1, the lerp drops both bob terms to zero at once.
			sinx = Mathf.Lerp(sinx, 0, MovementSpeed);
			cosx = Mathf.Lerp(cosx, 0, MovementSpeed);
		}
		
		if (!player.GetComponent<Inventory>().opened) {
		
			MovementX = Input.GetAxis("Mouse X") * Time.deltaTime * MovementAmount;
			MovementY = Input.GetAxis("Mouse Y") * Time.deltaTime * MovementAmount; 
			Horizontal = Input.GetAxis("Horizontal");
			Vertical = Input.GetAxis("Vertical");
			
			if (MovementX > limitMax) MovementX = limitMax;
			if (MovementX < limitMin) MovementX = limitMin;
			if (MovementY > limitMax) MovementY = limitMax;
			if (MovementY < limitMin) MovementY = limitMin;
			
			newGunPosition = new Vector3(DefaultPosition.x, DefaultPosition.y, DefaultPosition.z);
			newGunPosition.x = Mathf.Lerp(DefaultPosition.x, DefaultPosition.x + MovementX + sinx, MovementSpeed);
			newGunPosition.y = Mathf.Lerp(DefaultPosition.y, DefaultPosition.y + MovementY + cosx, MovementSpeed);
			// This eases toward the target by MovementSpeed times the step length, so with 1 and a
			// 0.02 s step it closes 2% of the gap.
			transform.localPosition = Vector3.Lerp(transform.localPosition, newGunPosition, MovementSpeed * Time.deltaTime);
		}
	}
	
	void Update()
	{

	}
}
