using UnityEngine;

/// <summary>
/// The runner: moves right at its speed and carries a jump up and back down to where it stood.
/// </summary>
public class RobotController : MonoBehaviour
{
	public float m_jumpSpeed = 8.0f;
	public float m_gravity = 20.0f;
	private float m_speed;
	private float m_verticalSpeed;
	private float m_groundY;
	private bool m_bJumping;
	private bool m_bPause;

	public void SetSpeed(float speed){
		m_speed = speed;
	}

	public void pause(){
		m_bPause = true;
	}

	public void Jump(){
		if(m_bJumping == false){
			m_bJumping = true;
			m_groundY = transform.position.y;
			m_verticalSpeed = m_jumpSpeed;
		}
	}

	void Update(){
		if(m_bPause == true){
			return;
		}
		Vector3 position = transform.position;
		position.x += m_speed * Time.deltaTime;
		if(m_bJumping == true){
			position.y += m_verticalSpeed * Time.deltaTime;
			m_verticalSpeed -= m_gravity * Time.deltaTime;
			if(position.y <= m_groundY){
				position.y = m_groundY;
				m_bJumping = false;
			}
		}
		transform.position = position;
	}
}
