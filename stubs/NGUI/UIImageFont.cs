// Replacement of the NGUI add-on UIImageFont: a number drawn from digit sprites; keeps the number it shows, draws nothing.
using UnityEngine;

public class UIImageFont : MonoBehaviour
{
	public string number = "";
}
