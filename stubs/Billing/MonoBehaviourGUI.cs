// Stand-in for Prime31's MonoBehaviourGUI base class (namespace Prime31).
using UnityEngine;

namespace Prime31
{
	public class MonoBehaviourGUI : MonoBehaviour
	{
	}
}
