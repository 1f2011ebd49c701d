using UnityEngine;

/// <summary>
/// Keeps the camera at the followed object's x while one is set.
/// </summary>
public class CameraFollowController : MonoBehaviour
{
	public GameObject m_followGO;

	void LateUpdate(){
		if(m_followGO != null){
			Vector3 position = transform.position;
			position.x = m_followGO.transform.position.x;
			transform.position = position;
		}
	}
}
