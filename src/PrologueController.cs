using UnityEngine;

/// <summary>
/// Holds a SpriteStudio root for the prologue; nothing here drives it yet.
/// </summary>
public class PrologueController : MonoBehaviour {
	public Script_SpriteStudio_PartsRoot ss;
	
	// Use this for initialization
	void Start () {
	
	}
}
