/*
 * Exposes a loading screen's title Text through a public serialized field.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI {
public class LoadingScreenBinding : MonoBehaviour {
	public Text title;
}
}
