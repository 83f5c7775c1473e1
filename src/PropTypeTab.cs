/*
 * Component pairing a settable string array named Type with a TextMesh reference.
 */
using UnityEngine;

public class PropTypeTab : MonoBehaviour
{
	public string[] Type
	{
		get;
		set;
	}
	public TextMesh textMesh;
}
