/*
 * Empty behaviour whose Start does nothing and holds no state.
 */
using UnityEngine;

public class ScorebookScene : MonoBehaviour
{
	void Start()
	{

	}
}
