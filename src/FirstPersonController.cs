/*
 * Moves the player. Each frame the "Horizontal" and "Vertical" axes walk it at m_WalkSpeed, or at
 * m_RunSpeed while LeftShift is held and PlayerController.energy lasts: running spends m_RunCost
 * energy a second (10, so a full bar of 100 lasts 10 seconds), and with none left the player walks.
 * Space jumps while grounded and gravity brings it down. speed is this frame's horizontal speed, 0
 * standing still. m_MouseLook turns the player by "Mouse X" and pitches the camera child by
 * "Mouse Y"; PlayerController sets its sensitivities to 0 to stop mouse look. While m_UseHeadBob is
 * on, the camera bobs with the step; the lifts turn it off.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class FirstPersonController : MonoBehaviour {
	public float m_WalkSpeed = 5.0f;
	public float m_RunSpeed = 10.0f;
	public float m_RunCost = 10.0f;
	public float m_JumpSpeed = 6.0f;
	public float m_Gravity = 20.0f;
	public bool m_UseHeadBob = true;
	public float m_BobAmount = 0.05f;
	public float m_StepLength = 2.0f;
	public MouseLook m_MouseLook = new MouseLook();
	[HideInInspector] public float speed = 0.0f;

	private CharacterController m_CharacterController;
	private PlayerController m_Player;
	private Transform m_Camera;
	private Vector3 m_CameraPosition;
	private float m_VerticalSpeed = 0.0f;
	private float m_StepCycle = 0.0f;

	void Start() {
		m_CharacterController = GetComponent<CharacterController>();
		m_Player = GetComponent<PlayerController>();
		for (int i = 0; i < transform.childCount; i++) {
			if (transform.GetChild(i).GetComponent<Camera>() != null) {
				m_Camera = transform.GetChild(i);
				m_CameraPosition = m_Camera.localPosition;
				break;
			}
		}
	}

	void Update() {
		Vector3 forward = transform.forward;
		forward.y = 0;
		Vector3 right = new Vector3(forward.normalized.z, 0, -forward.normalized.x);
		Vector3 move = forward.normalized * Input.GetAxis("Vertical") + right * Input.GetAxis("Horizontal");
		if (move.magnitude > 1) {
			move = move.normalized;
		}
		bool running = Input.GetKey(KeyCode.LeftShift) && m_Player.energy > 0;
		move = move * (running ? m_RunSpeed : m_WalkSpeed);
		speed = move.magnitude;
		if (running && speed > 0) {
			m_Player.energy = Mathf.Max(0.0f, m_Player.energy - m_RunCost * Time.deltaTime);
		}

		if (m_CharacterController.isGrounded) {
			m_VerticalSpeed = Input.GetKeyDown(KeyCode.Space) ? m_JumpSpeed : 0.0f;
		} else {
			m_VerticalSpeed -= m_Gravity * Time.deltaTime;
		}
		m_CharacterController.Move((move + Vector3.up * m_VerticalSpeed) * Time.deltaTime);

		m_MouseLook.LookRotation(transform, m_Camera);

		if (m_Camera != null && m_UseHeadBob) {
			// The camera rises and falls once a step while walking on the ground.
			if (speed > 0 && m_CharacterController.isGrounded) {
				m_StepCycle += speed * Time.deltaTime;
			}
			m_Camera.localPosition = m_CameraPosition + Vector3.up * Mathf.Sin(m_StepCycle / m_StepLength * 2 * Mathf.PI) * m_BobAmount;
		}
	}
}

/// <summary>
/// Turns the character by "Mouse X" times XSensitivity and pitches the camera by "Mouse Y" times
/// YSensitivity, keeping the pitch between MinimumX and MaximumX degrees.
/// </summary>
[System.Serializable]
public class MouseLook {
	public float XSensitivity = 3.0f;
	public float YSensitivity = 3.0f;
	public float MinimumX = -90.0f;
	public float MaximumX = 90.0f;
	private float m_Pitch = 0.0f;

	public void LookRotation(Transform character, Transform camera) {
		character.rotation = character.rotation * Quaternion.Euler(0, Input.GetAxis("Mouse X") * XSensitivity, 0);
		if (camera != null) {
			m_Pitch = Mathf.Clamp(m_Pitch - Input.GetAxis("Mouse Y") * YSensitivity, MinimumX, MaximumX);
			camera.localRotation = Quaternion.Euler(m_Pitch, 0, 0);
		}
	}
}
