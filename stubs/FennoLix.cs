// Stand-in for the FennoLix custom ads SDK, an ad service that can't run here: it keeps the object
// that receives its callbacks and gives the full-screen ad interval from a public field.
using UnityEngine;

public class FennoLix : MonoBehaviour
{
	public int m_fullScreenIntervalCount = 3;
	private GameObject m_delegate;

	public void SetDelegate(GameObject go){
		m_delegate = go;
	}

	public int GetFullScreenIntervalCount(){
		return m_fullScreenIntervalCount;
	}
}
