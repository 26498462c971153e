using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// An empty component the match controller adds to its object.
	/// </summary>
	public class ExampleClass : MonoBehaviour
	{
	}
}
