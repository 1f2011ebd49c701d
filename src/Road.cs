/*
 * Tags a road piece with its kind; RoadType has only Ground.
 */
using UnityEngine;

public enum RoadType { Ground }

public class Road : MonoBehaviour
{
	public RoadType m_type;
}
