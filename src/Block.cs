/*
 * Tags a block piece with its kind; BlockType has only Stone.
 */
using UnityEngine;

public enum BlockType { Stone }

public class Block : MonoBehaviour
{
	public BlockType m_type;
}
