/*
 * A pressed flag that TouchDown sets and TouchUp clears.
 */
using UnityEngine;

public class ButtonState : MonoBehaviour
{
	public bool m_bPressed;

	public void TouchDown(){
		m_bPressed = true;
	}

	public void TouchUp(){
		m_bPressed = false;
	}
}
