/*
 * Tags a coin piece with its kind; CoinType has only Gold.
 */
using UnityEngine;

public enum CoinType { Gold }

public class Coin : MonoBehaviour
{
	public CoinType m_type;
}
