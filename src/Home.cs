/*
 * Tags a home piece with its kind; HomeType has only House.
 */
using UnityEngine;

public enum HomeType { House }

public class Home : MonoBehaviour
{
	public HomeType m_type;
}
